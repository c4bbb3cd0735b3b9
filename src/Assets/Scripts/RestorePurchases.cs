/*
 * Deactivates its own object at start; OnTransactionsRestored logs the outcome and writes
 * "success" or "failed" into the label.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class RestorePurchases : MonoBehaviour
{

  public TextMeshProUGUI Text;

  // Start is called before the first frame update
  void Start()
  {
    gameObject.SetActive(false);
  }

  public void RestoreTransactions()
  {

  }

  void OnTransactionsRestored(bool success)
  {
    Debug.Log("Transactions restored " + success);

    string result = success ? "success" : "failed";
    Text.text = string.Format("Restore Purchase [{0}]", result);
  }
}
