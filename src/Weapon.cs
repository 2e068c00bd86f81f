/*
 * Hitscan gun. Shoot spends one round, plays a sound and raycasts up to 500 units from the screen
 * centre through layerMask. It damages Enemy-tagged hits with a blood effect and shows an impact
 * effect on Target-tagged hits. Reload refills to defaultAmmo, and IsOutOfAmmo asks the owner to
 * play the reload animation when empty.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
	public MCController mc;
	
	public string weaponName;
	public int defaultAmmo = 20;
	public int currentAmmo = 20;
	public int damage;
	public string shootSoundFX;
	public string reloadSoundFX;
	public LayerMask layerMask;

	private RaycastHit hit;
	private Ray ray;
	private GameObject target;
	
	public void Shoot() {
		// With no ammo left the call does nothing, with no sound or ray.
		if (currentAmmo > 0) {
			currentAmmo -= 1;

			CAudioManager.Instance.PlaySoundFX(shootSoundFX);

			// Integer division picks the centre pixel, for example (960,540) on a 1920 by 1080
			// screen.
			ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			if (Physics.Raycast(ray, out hit, 500f, layerMask)) {
				target = hit.collider.gameObject;
				if (target.tag == "Enemy") {
					target.GetComponent<Enemy>().Damage(damage);
					CPoolerManager.Instance.UseParticle(hit.point, "FX_Blood");
				}
				if (target.tag == "Target") {
					CPoolerManager.Instance.UseParticle(hit.point, "FX_ImpactPlane");
				}
				Debug.DrawLine(ray.origin, hit.point, Color.white);
			}
		}
	}

	public void Reload() {
		CAudioManager.Instance.PlaySoundFX(reloadSoundFX);		
		currentAmmo = defaultAmmo;
	}

	public bool IsOutOfAmmo() {
		if (currentAmmo <= 0) {
			mc.AnimReload();
			return true;
		}
		return false;
	}
}
