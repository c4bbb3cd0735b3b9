/*
 * Shows a phase's name and passes the phase to its level grid at start and whenever the field is
 * edited in the Inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
	public FJPhase phase;
	public LevelGrid grid;
	public TextMeshProUGUI text;

	void Start()
	{
		SetPhase( phase );
	}

	void OnValidate()
	{
		SetPhase( phase );
	}

	public void SetPhase( FJPhase phase )
	{
		this.phase = phase;
		grid.SetPhase( phase );
		text.text = phase.Name;
	}
}
