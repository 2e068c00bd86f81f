using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the Level0 scene as the editor would have saved it: config, enemy manager, the MC with
/// its camera, weapons and HUD, a spawn zone ahead of it, a target and the ground, in the arena
/// that Rhino uses (x and z 220 to 320, y 1.75).
/// </summary>
public static class Level0
{
    public static void Build()
    {
        new GameObject("CConfig").AddComponent<CConfig>();
        new GameObject("EnemyManager").AddComponent<EnemyManager>();
        Box(new GameObject("Ground"), new Vector3(270, 0, 270), new Vector3(200, 1.5f, 200));
        Box(new GameObject("Target") { tag = "Target" }, new Vector3(262, 2, 250), new Vector3(2, 2, 0.2f));

        GameObject mc = new GameObject("MC") { tag = "MC" };
        Box(mc, new Vector3(270, 1.75f, 230), new Vector3(1, 2, 1));
        GameObject face = Child(mc, "Face", new Vector3(0, 0.25f, 0));
        face.tag = "MainCamera";
        face.AddComponent<Camera>();
        MCController controller = mc.AddComponent<MCController>();
        controller.rigid = mc.AddComponent<Rigidbody>();
        controller.face = face.transform;
        controller.weapons.Add(Weapon(face, "Blaster", 25, controller));
        controller.weapons.Add(Weapon(face, "Archtronic", 10, controller));
        controller.weapons[1].gameObject.SetActive(false);
        controller.currentWeapon = controller.weapons[0];

        GameObject hud = Child(face, "HUD", Vector3.zero);
        controller.crosshair = Child(hud, "crosshair", Vector3.zero);
        controller.guide = Child(hud, "guide", Vector3.zero);
        controller.textBottom = Text(hud, "textBottom", "START");
        controller.textMid = Text(hud, "textMid", "");
        controller.FX01 = Child(hud, "FX01", Vector3.zero);
        controller.FX02 = Child(hud, "FX02", Vector3.zero);
        Text(controller.guide, "guideText", "GUIDE");

        GameObject zone = Box(new GameObject("SpawnZone"), new Vector3(270, 1.75f, 250), new Vector3(20, 4, 4));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<SpawnEnemy>();
        Child(zone, "Skeleton", new Vector3(0, 0, 18));
        Child(zone, "Rhino-2", new Vector3(25, 0, 40));
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Box(GameObject go, Vector3 position, Vector3 size)
    {
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>The text is a key of the language file, localized by CUGUITextUtility.</summary>
    static Text Text(GameObject parent, string name, string key)
    {
        Text text = Child(parent, name, Vector3.zero).AddComponent<Text>();
        text.text = key;
        if (key != "")
            text.gameObject.AddComponent<CUGUITextUtility>();
        return text;
    }

    /// <summary>Clips as the editor sets them: Shoot's events fire a round then check the ammo.</summary>
    static Weapon Weapon(GameObject face, string name, int damage, MCController mc)
    {
        GameObject go = Child(face, name, Vector3.zero);
        Animator animator = go.AddComponent<Animator>();
        animator.SetClip("Appear", 0.3f);
        animator.SetClip("Shoot", 0.1f, "Shoot", "IsOutOfAmmo");
        animator.SetClip("Reload", 1f, "Reload");
        Weapon weapon = go.AddComponent<Weapon>();
        weapon.mc = mc;
        weapon.weaponName = name;
        weapon.damage = damage;
        weapon.shootSoundFX = "Shoot";
        weapon.reloadSoundFX = "Reload";
        weapon.layerMask = 1;
        return weapon;
    }
}
