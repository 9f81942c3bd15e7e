/*
 * Connects the base class's handlers to BillingService.Instance and keeps one instance in
 * ApplicationCache. The private constructor resets PublicKeyAndroid and passes it with the
 * handlers to Initialize, so a value set earlier does not reach the service.
 */
using System;
using Peldaria;
using UnityEngine;
using Jackpot;
using Jackpot.Billing;


public class DefaultBillingCommand : BillingCommandBase
{
	private DefaultBillingCommand() 
		: base(Jackpot.Logger.Get<DefaultBillingCommand>())
	{
		PublicKeyAndroid = string.Empty;
		Logger.Debug("google public key: " + PublicKeyAndroid);
		BillingService.Instance.Initialize(
				PrePurchaseRequest,
				PurchasedRequest,
				SuccessPurchase,
				FailurePurchase,
				RefreshReceipt,
				PublicKeyAndroid);
	}

	private const string ApplicationCacheKey = "DefaultBillingCommand";

	public static DefaultBillingCommand OnApplication
	{
		get
		{
			// A new command, and so a new Initialize call, is made when nothing is cached or
			// whenever billing is reported unsupported; otherwise the cached instance is returned.
			if (!ApplicationCache.Instance.Contains(ApplicationCacheKey) || !BillingService.Instance.IsBillingSupported()) {
				var creator = new DefaultBillingCommand();
				ApplicationCache.Instance.Set(ApplicationCacheKey, creator);
			}

			return ApplicationCache.Instance.Get<DefaultBillingCommand>(ApplicationCacheKey);
		}
	}

	public static string PublicKeyAndroid { get; set; }

	public void Resume()
	{
		BillingService.Instance.Resume();
	}
}
