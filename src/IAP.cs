using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAP : MonoBehaviour, IStoreListener
{
	public static event Action<IAP> OnInit;

	public static bool init = false;
	public static IStoreController m_StoreController = null;

	private static string[] consumables = { "500g", "1000g", "2500g", "5000g" };
	private static int[] gold = { 500, 1000, 2500, 5000 };
	private static string[] nonConsumables = { "no_ads" };

	private void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}
	private void Start ()
	{
		if (m_StoreController == null) {
			ConfigurationBuilder builder = ConfigurationBuilder.Instance ();
			foreach (string id in consumables) {
				builder.AddProduct (id, ProductType.Consumable);
			}
			foreach (string id in nonConsumables) {
				builder.AddProduct (id, ProductType.NonConsumable);
			}
			UnityPurchasing.Initialize (this, builder);
		}
	}
	public void OnInitialized (IStoreController controller)
	{
		m_StoreController = controller;
		init = true;
		if (OnInit != null) {
			OnInit (this);
		}
	}
	public static void BuyCons (int i)
	{
		Buy (consumables [i]);
	}
	public static void BuyNonConse (int i)
	{
		Buy (nonConsumables [i]);
	}
	private static void Buy (string id)
	{
		if (init == true) {
			m_StoreController.InitiatePurchase (id);
		}
	}
	public static bool CheckBuyState (string id)
	{
		return m_StoreController.products.WithID (id).hasReceipt;
	}
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		string id = args.purchasedProduct.definition.id;
		int i = Array.IndexOf (consumables, id);
		if (i >= 0) {
			Global.money += gold [i];
			GameAPI.Instance.MakeSaveData ();
		}
		if (id == "no_ads") {
			PlayerPrefs.SetInt ("NoAds", 1);
			Global.ads = false;
		}
		return PurchaseProcessingResult.Complete;
	}
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
	}
}
