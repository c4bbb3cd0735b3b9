/*
 * Drives a Toggle that turns ads off, keeping two preferences apart: AdFreePurchase records
 * ownership from a store receipt, and AdFree records whether ads are switched off. Switching on
 * without owning the item starts a purchase through the linked IAP button. The purchase callbacks
 * record the receipt and any failure. Each frame, UpdateAdStatus syncs the receipt and the toggle
 * into the preferences and rewrites the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class AdFreeToggle : MonoBehaviour
{
    public string product_id = "adfree";

    public Button TheIAPButton;
    public TextMeshProUGUI AdStatus;

    public bool ShowStatus = true;
    public bool DisableIfAdFree;

    private Toggle toggle;
    private string failReason;

	// Use this for initialization
	void Start()
	{
		toggle = GetComponent<Toggle>();
        // Shown as on only when ads are off and the item is owned.
        toggle.isOn = FingerJetsPrefs.AdFree && FingerJetsPrefs.AdFreePurchase;
        DoDisableIfAdFree();
    }

	public void OnPurchaseCompleted(Product product)
	{
		Debug.Log("Receipt is " + product.hasReceipt);
		FingerJetsPrefs.AdFreePurchase |= product.hasReceipt;
		failReason = null;
		UpdateAdStatus();
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		// A user cancel shows no error text; other failures show the reason's name.
		if (reason == PurchaseFailureReason.UserCancelled) {
			failReason = null;
		} else {
			failReason = reason.ToString();
		}
		FingerJetsPrefs.AdFreePurchase |= product.hasReceipt;
		// Without a receipt the toggle flips back off, and the next UpdateAdStatus then clears
		// AdFree.
		if (!FingerJetsPrefs.AdFreePurchase) {
			toggle.isOn = false;
		}
		UpdateAdStatus();
	}

	public void OnCheckboxChanged(bool value)
	{
		if (value && !FingerJetsPrefs.AdFreePurchase) {
			TheIAPButton.onClick.Invoke();
		} else {
    		FingerJetsPrefs.AdFree = value;
        }
	}

	public void DoDisableIfAdFree()
	{
		if (DisableIfAdFree && FingerJetsPrefs.AdFree && FingerJetsPrefs.AdFreePurchase) {
			gameObject.SetActive(false);
		}
	}

    public void Update()
    {
        UpdateAdStatus();
    }

	public void UpdateAdStatus()
	{
		Product p = IAPButton.IAPButtonStoreManager.Instance.GetProduct(product_id);
		if (p != null && p.hasReceipt && !FingerJetsPrefs.AdFreePurchase) {
			FingerJetsPrefs.AdFreePurchase = true;
		}
		if (toggle.isOn != FingerJetsPrefs.AdFree) {
			FingerJetsPrefs.AdFree = toggle.isOn;
		}
        string status;
		if (FingerJetsPrefs.AdFreePurchase) {
            status = "Purchased";
		} else if (failReason != null && failReason != string.Empty) {
			status = failReason;
		} else {
			status = "Click to Buy";
		}
        if (ShowStatus) {
            // Example: when owned with ShowStatus set, the label reads "Disable Ads [Purchased]".
            // With ShowStatus cleared, it reads only "Disable Ads".
            status = string.Format(" [{0}]", status);
        } else {
            status = string.Empty;
        }
		AdStatus.text = string.Format("Disable Ads{0}", status);
	}
}
