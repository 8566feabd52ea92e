/*
 * Drops randomized loot near this object one second after DropLoot is called. Each LootItem gets
 * its own chance roll. On success, a random point in a radius-wide square around the object is
 * raycast downward, one of the item's prefabs is spawned at the object's position, and a
 * ThrowSimulation carries it to the hit point. Coin pickups also receive a random amount from the
 * item's range.
 */
using UnityEngine;
using System.Collections;
using Velnotia;

public class LootDropper : MonoBehaviour {
	// Public Vars
	public LootItem[] lootItems;
	public float radius = 5.0f;
    private const int maxTimeToCheckTheGround = 10;

    // Private Vars
	private float height = 300.0f;
	private float dropHeight = 1.0f;

	[System.Serializable]
	public class LootItem{
        public GameObject[] lootPrefabs;
		public int chance;
        public int minAmount;
        public int maxAmount;
	}

	public void DropLoot () {
		StartCoroutine (SpawnCoroutine ());
	}

	IEnumerator SpawnCoroutine(){
        yield return new WaitForSeconds(1);
		foreach (LootItem item in lootItems) {
			DropItem(item);
		}
	}

	void DropItem(LootItem item) {
		// The roll runs from 0 to 99 and is compared with <=, so a chance of 30 drops on 31 of 100
		// rolls and a chance of 100 or more always drops.
		bool hasItem = Random.Range(0,100) <= item.chance;
		if (hasItem) {
            bool isGroundFound = false;
            int timesToCheckTheGround = 0;
            // Casts down from height 300 at random points; a hit that is not Terrain is retried,
            // but the tenth try is accepted whatever it hits; ten tries that hit nothing drop nothing.
            while (!isGroundFound && timesToCheckTheGround < maxTimeToCheckTheGround)
            {
                timesToCheckTheGround += 1;
                // x and z each land within radius/2 of the object; with radius 5 and the object at
                // x = 10, x falls between 7.5 and 12.5.
                float x = transform.position.x - radius/2;
                x += Random.Range(0, radius);
                float z = transform.position.z - radius/2;
                z += Random.Range(0, radius);
                Vector3 rayOrigin = new Vector3(x, height, z);
                RaycastHit hit;
                if (Physics.Raycast(rayOrigin, -Vector3.up, out hit))
                {
                    if ((hit.collider.tag != "Terrain") && (timesToCheckTheGround < maxTimeToCheckTheGround))
                    {
                        continue;
                    }
                    isGroundFound = true;
                    int itemIndex = Random.Range(0, item.lootPrefabs.Length);
                    var lootItem = item.lootPrefabs[itemIndex];
                    GameObject lootSpawn = Instantiate (lootItem);
				    Vector3 dropPos = hit.point;
				    var myCollider = lootSpawn.GetComponent<CapsuleCollider>();
				    // The target is raised by half the capsule height so the pickup ends up
				    // resting on the hit surface rather than sunk halfway into it.
				    dropPos.y += myCollider.height / 2;
				    lootSpawn.transform.position = transform.position;

                    Collectible col = lootSpawn.GetComponent<Collectible>();
                    if (col.type == Collectible.CollectibleType.COINS)
                    {
                        // Integer Random.Range excludes its maximum, so minAmount 5 and maxAmount
                        // 10 gives 5 to 9 coins.
                        int coinsAmount = UnityEngine.Random.Range(item.minAmount, item.maxAmount);
                        col.amount = coinsAmount;
                        col.SetCoinsAmount(coinsAmount);
                    }
				    lootSpawn.AddComponent<ColliderEnabler>();
				    ThrowSimulation projectile = lootSpawn.AddComponent<ThrowSimulation>();
				    projectile.targetPos = dropPos;
				    projectile.Projectile = lootSpawn.transform;
				    projectile.gravity = 25.0f;
                    GlobalAudioManager.PlaySound("click");
                }
            }
        }
	}

	//This is just to assist viewing the radius in the scene view
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		// The gizmo box spans radius on x and z and the full cast height on y, and it is centred
		// on the object.
		Vector3 size = new Vector3(radius, height, radius );
		Gizmos.DrawWireCube(transform.position, size);
	}
}
