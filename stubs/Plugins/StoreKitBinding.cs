// Stand-in for the phone's StoreKit plug-in: requests are printed and nothing is paid or restored.
using System;

public static class StoreKitBinding
{
	public static bool canMakePayments()
	{
		return true;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		Console.WriteLine("StoreKit: product data requested for " + string.Join(", ", productIdentifiers));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Console.WriteLine("StoreKit: purchase of " + productIdentifier + " x" + quantity + " requested, not paid");
	}

	public static void restoreCompletedTransactions()
	{
		Console.WriteLine("StoreKit: restore requested, nothing restored");
	}
}
