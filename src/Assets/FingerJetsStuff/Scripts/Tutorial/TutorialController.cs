using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialController : MonoBehaviour
{
	public static bool LaunchedThisSession = false;
	public GameObject activeChillin;
	public GameObject closeCam;
	private float savedDeadWidth;
	private float savedDeadHeight;
	private float savedSoftAdjustMax;
	private float savedBiasAdjustMax;

	private GameController gc;

	private CameraController cc;
	
	void Awake()
	{
		gc = GameController.GetInstance();
		cc = gc.gameObject.GetComponentInChildren<CameraController>();
		gc.tutorialMode = true;
		GameController.Mode = GameController.GameMode.TUTORIAL;
		FingerJetsPrefs.TutorialLaunched = true;
	}

	private void Start()
	{
		DisableChillins();
		EnableChillins();
		EnableDeadZoneHack();
	}

	private void EnableDeadZoneHack()
	{
		var vcam = closeCam.GetComponent<CinemachineVirtualCamera>();
		var fr = vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
		savedDeadWidth = fr.m_DeadZoneWidth;
		savedDeadHeight = fr.m_DeadZoneHeight; 
		fr.m_DeadZoneHeight = 0.05f;
		fr.m_DeadZoneWidth = 0.05f;
		savedSoftAdjustMax = cc.softAdjustMax;
		savedBiasAdjustMax = cc.biasAdjustMax;
		cc.softAdjustMax = 0f;
		cc.biasAdjustMax = 0f;
	}

	public void DisableDeadZoneHack()
	{
		var vcam = closeCam.GetComponent<CinemachineVirtualCamera>();
		var fr = vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
		fr.m_DeadZoneHeight = savedDeadHeight;
		fr.m_DeadZoneWidth = savedDeadWidth;
		cc.biasAdjustMax = savedBiasAdjustMax;
		cc.softAdjustMax = savedSoftAdjustMax;
	}

	private void Update()
	{
		if (Time.timeScale == 0)
		{
			DisableChillins();
		}
		else
		{
			EnableChillins();
		}
	}

	private void DisableChillins()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void EnableChillins()
	{
		if (activeChillin == null) return;
		activeChillin.SetActive(true);
	}

	public void RememberTutorialClosed()
	{
		FingerJetsPrefs.TutorialCompleted = true;
	}

	public void SwitchChild(GameObject child)
	{
		if (activeChillin != null)
		{
			activeChillin.SetActive(false);
		}
		
		
		activeChillin = child;
		if (activeChillin)
		{
			if (activeChillin == null) return;
			activeChillin.SetActive(true);
		}
	}
}
