using UnityEngine;
using System.Collections;

/// <summary>
/// Makes enemies by name from the prefabs under Resources/Prefabs/Enemies.
/// </summary>
public class EnemyManager : MonoBehaviour {

	public void SpawnEnemy(string name, Vector3 position) {
		GameObject enemy = Instantiate(Resources.Load("Prefabs/Enemies/" + name)) as GameObject;
		enemy.name = name;
		enemy.transform.position = position;
	}

	// The delay is in game seconds, so it runs slower with the time scale.
	public void SpawnEnemyAfterSecond(string name, Vector3 position, float seconds) {
		StartCoroutine(SpawnAfterSecond(name, position, seconds));
	}

	private IEnumerator SpawnAfterSecond(string name, Vector3 position, float seconds) {
		yield return new WaitForSeconds(seconds);
		SpawnEnemy(name, position);
	}
}
