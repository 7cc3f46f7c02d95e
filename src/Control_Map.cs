/*
 * Fills the map with pickup boxes and keeps the game populated. Start places 50 "BoxI" prefabs at
 * random spots under the object tagged "BoxMapp". The getMap coroutine then loops once a second,
 * adding one box whenever fewer than 50 are tagged "BoxI". On the master client inside a room, it
 * also spawns one room-owned bot "Player" whenever fewer than five objects are tagged "Player", so
 * at most one box and one bot are added per second.
 */
using UnityEngine;
using System.Collections;

public class Control_Map : MonoBehaviour {


	void Start () {


		for (int h = 0; h < 50; h++)
		{
			// Int ranges give whole positions from -70 to 69.
			var boxPosition = new Vector3(Random.Range(-70, 70), Random.Range(-70, 70), 0);

			
			GameObject boxItem = Instantiate(Resources.Load("BoxI"), boxPosition, Quaternion.identity) as GameObject;
			boxItem.transform.SetParent(GameObject.FindGameObjectWithTag("BoxMapp").transform, false);
		}

		
		StartCoroutine(getMap());
	}


	IEnumerator getMap(){
		while (true) {


			if (GameObject.FindGameObjectsWithTag ("BoxI").Length < 50) {
				var boxPosition = new Vector3 (Random.Range (-70, 70), Random.Range (-70, 70), 0);

			
				GameObject boxItem = Instantiate (Resources.Load ("BoxI"), boxPosition, Quaternion.identity) as GameObject;
				boxItem.transform.SetParent (GameObject.FindGameObjectWithTag ("BoxMapp").transform, false);
			}

			if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient) {

				if (GameObject.FindGameObjectsWithTag ("Player").Length < 5) {

					// Bot data is a random guest name and the flag 1, where players spawned in
					// ConnectAndJoinRandom pass an empty name and 0.
					object[] botData = new object[] { "gust" + UnityEngine.Random.RandomRange (100, 1000), 1 };
					var botPosition = new Vector3 (Random.Range (-60, 60), Random.Range (-60, 60), 0);
					PhotonNetwork.InstantiateSceneObject ("Player", botPosition, Quaternion.identity, 0, botData);
				}

			}

			yield return new WaitForSeconds (1f);
		}
	}
	
}
