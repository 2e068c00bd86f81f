/*
 * When an object tagged MC enters this trigger, spawns an enemy at each child marker through
 * EnemyManager. It then deactivates itself so it fires once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnEnemy : MonoBehaviour {
	private EnemyManager enemyManager;
	private List<GameObject> enemys;
	
	private void Start() {
		enemyManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
		
		enemys = new List<GameObject>();
		for (int i = 0; i < gameObject.transform.childCount; i++)
			enemys.Add(gameObject.transform.GetChild(i).gameObject);
	}
	
	private void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "MC") {
			for (int i = 0; i < enemys.Count; i++) {
				// A name like "Rhino-2.5" spawns type Rhino after 2.5 s, and invariant culture
				// reads the dot the same in any locale; a name without a dash spawns at once.
				if (enemys[i].name.Contains("-")) {
					string[] strs = enemys[i].name.Split('-');
					enemyManager.SpawnEnemyAfterSecond(strs[0], enemys[i].transform.position, float.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture));
				}
				else {
					enemyManager.SpawnEnemy(enemys[i].name, enemys[i].transform.position);
				}
			}
			gameObject.SetActive(false);
		}
	}
}
