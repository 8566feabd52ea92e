/*
 * Purchase handler reached through the static Instance, which Awake sets to the most recently
 * awakened object. purchaseFailedEvent logs the message and raises OnPurchaseFailed if anything is
 * subscribed. PurchaseProduct only logs; a zero or negative price also logs an error.
 */
using UnityEngine;

public class OpenIABHandler : MonoBehaviour {

	public System.Action OnPurchaseSucceeded;
	public System.Action OnPurchaseFailed;

	public static OpenIABHandler Instance;

	int count;
	void Awake()
	{
		Instance = this;
	}

	void OnEnable() {
	}

	void OnDisable() {

	}

	void Start()
	{
		mapSku();
	}

	
	void mapSku()
	{

	}

	void  purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log ("purchaseFailedEvent: " + errorMessage);
		if (OnPurchaseFailed != null)
			OnPurchaseFailed ();
	}
	
	

	public void PurchaseProduct(int price)
	{
		if (price <= 0)
			Debug.LogError ("Price must be bigger than 0");

        Debug.Log("PurchaseProduct price: " + price);

        Debug.Log("The price does match with no product");
	}

}
