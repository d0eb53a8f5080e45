/*
 * Shows one copy of the level HUD: crystal counts, the two boot buttons, the map button, an
 * outfit-added notice and a level title overlay. GameMenu passes in the boots' engaged states,
 * which set grabbatonActive, antiGravActive and onCoolDown. Every change reruns both button
 * setters, which combine those flags with allowGear and the crystal counts to pick each button's
 * sprite and interactivity. While one boot is active, the other's button is disabled. Start finds
 * the Game and reports this component as loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InventoryMenu : MonoBehaviour
{
	private Game game;
	public Canvas canvas;

	public Text yellowCrystalText;
	public Text blueCrystalText;
	public Text redCrystalText;

	public CanvasGroup inventoryItems;

	public Button btnGrabbatons;
	public Button btnAntiGravGrabbatons;
	public Button btnMap;

	public Image imgOutFitAdded;
	public Animator aniOutfitAdded;

	public CanvasGroup overLayGroup;
	public Text txtInfo1;
	public Text txtInfo2;

	public Sprite spriteGrabbatonEnabled;
	public Sprite spriteGrabbatonEngaged;
	public Sprite spriteGrabbatonDisabled;
	public Sprite spriteAntiGravGrabbatonEnabled;
	public Sprite spriteAntiGravGrabbatonEngaged;
	public Sprite spriteAntiGravGrabbatonDisabled;

	private bool antiGravActive;
	private bool grabbatonActive;
	/// <summary>
	/// Shared by both boots and cleared at the start of each engaged-state setter, so a later state
	/// from either boot ends a cooldown set by the other.
	/// </summary>
	private bool onCoolDown;
	
	private bool allowMap = true;
	private bool allowGear = true;

	void Start()
	{
		imgOutFitAdded.enabled = false;
		aniOutfitAdded.enabled = false;
		game = GameObject.Find("Game").GetComponent<Game>();
		game.ComponentLoaded();
	}

	public void SetOnlyOptions()
	{
		inventoryItems.alpha = 0;
		btnMap.interactable = false;
		btnMap.image.enabled = false;
	}

	public void SetShowAll()
	{
		inventoryItems.alpha = 1;
		// Restores the map button to the last allowed state rather than forcing it on.
		btnMap.interactable = allowMap;
		btnMap.image.enabled = true;
	}

	public void Show()
	{
		canvas.enabled = true;
	}

	public void Hide()
	{
		canvas.enabled = false;
	}
	
	public void SetMapZoomEnabledState(bool doAllow)
	{
		allowMap = doAllow;
		btnMap.interactable = doAllow;
	}

	public void SetAllowGear(bool doAllow)
	{
		allowGear = doAllow;
		UpdateBootEnabledState();
	}

	public void UpdateBootEnabledState()
	{
		SetGrabbatonEnabledState();
		SetAntiGravGrabbatonEnabledState();
	}

	public void SetGrabbatonEnabledState()
	{
		if (!allowGear || onCoolDown)
		{
			// When gear is disallowed or cooling down, an engaged grabbaton button stays pressable
			// only outside zoom and map mode; every other case in this branch disables it.
			if (!game.inZoom && !game.inMapMode && grabbatonActive)
			{
				btnGrabbatons.interactable = true;
				btnGrabbatons.image.sprite = spriteGrabbatonEngaged;
			}
			else
			{
				btnGrabbatons.interactable = false;
				btnGrabbatons.image.sprite = spriteGrabbatonDisabled;
			}
		}
		else
		{
			// Otherwise the button is disabled while anti-gravity is active, shown engaged while
			// the grabbatons run, and enabled only if at least one blue crystal remains.
			if (antiGravActive)
			{
				btnGrabbatons.interactable = false;
				btnGrabbatons.image.sprite = spriteGrabbatonDisabled;
			}
			else
			{
				if (grabbatonActive)
				{
					btnGrabbatons.interactable = true;
					btnGrabbatons.image.sprite = spriteGrabbatonEngaged;
				}
				else
				{
					if (game.blueCrystals > 0)
					{
						btnGrabbatons.interactable = true;
						btnGrabbatons.image.sprite = spriteGrabbatonEnabled;
					}
					else
					{
						btnGrabbatons.interactable = false;
						btnGrabbatons.image.sprite = spriteGrabbatonDisabled;
					}
				}
			}
		}
	}

	public void SetAntiGravGrabbatonEnabledState()
	{
		if (!allowGear || onCoolDown)
		{
			btnAntiGravGrabbatons.interactable = false;
			btnAntiGravGrabbatons.image.sprite = spriteAntiGravGrabbatonDisabled;
		}
		else
		{
			if (grabbatonActive)
			{
				btnAntiGravGrabbatons.interactable = false;
				btnAntiGravGrabbatons.image.sprite = spriteAntiGravGrabbatonDisabled;
			}
			else
			{
				// An active anti-gravity boot shows its engaged sprite but cannot be pressed,
				// whereas engaged grabbatons stay pressable.
				if (antiGravActive)
				{
					btnAntiGravGrabbatons.interactable = false;
					btnAntiGravGrabbatons.image.sprite = spriteAntiGravGrabbatonEngaged;
				}
				else
				{
					if (game.redCrystals > 0)
					{
						btnAntiGravGrabbatons.interactable = true;
						btnAntiGravGrabbatons.image.sprite = spriteAntiGravGrabbatonEnabled;
					}
					else
					{
						btnAntiGravGrabbatons.interactable = false;
						btnAntiGravGrabbatons.image.sprite = spriteAntiGravGrabbatonDisabled;
					}
				}
			}
		}
	}

	public void SetGrabbatonsEngagedState(int engagedState)
	{
		onCoolDown = false;
		// State 8 marks cooldown and clears the active flag; any other positive state counts as
		// active, and zero or below as inactive.
		if (engagedState == 8)
		{
			grabbatonActive = false;
			onCoolDown = true;
		}
		else
		{
			if (engagedState > 0)
			{
				grabbatonActive = true;
			}
			else
			{
				grabbatonActive = false;
			}
		}
		SetGrabbatonEnabledState();
		SetAntiGravGrabbatonEnabledState();
	}

	public void SetAntiGravGrabbatonsEngagedState(int engagedState)
	{
		onCoolDown = false;
		// Same mapping as for the grabbatons: 8 means cooldown, and 2 and every other positive
		// state mean active.
		if(engagedState > 0)
		{
			if (engagedState == 8)
			{
				antiGravActive = false;
				onCoolDown = true;
			}
			else if (engagedState == 2)
			{
				antiGravActive = true;
			}
			else
			{
				antiGravActive = true;
			}
		}
		else
		{
			antiGravActive = false;
		}
		SetGrabbatonEnabledState();
		SetAntiGravGrabbatonEnabledState();
	}

	public void OutfitAdded()
	{
		StartCoroutine(ShowOutfitAdded());
	}

	/// <summary>
	/// Shows the notice and its animation for three seconds of scaled time; overlapping calls each
	/// hide the notice when their own three seconds end.
	/// </summary>
	IEnumerator ShowOutfitAdded()
	{
		imgOutFitAdded.enabled = true;
		aniOutfitAdded.enabled = true;
		yield return new WaitForSeconds(3f);
		imgOutFitAdded.enabled = false;
		aniOutfitAdded.enabled = false;
	}

	public void UpdateCount()
	{
		yellowCrystalText.text = game.yellowCrystals.ToString();
		blueCrystalText.text = game.blueCrystals.ToString();
		redCrystalText.text = game.redCrystals.ToString();
		UpdateBootEnabledState();
	}

	public void ShowLevelInfo()
	{
		txtInfo1.text = "Stage " + Memory.CurrentLevelNumber;
		txtInfo2.text = Memory.CurrentLevelName;
		StartCoroutine(Fade(overLayGroup, 0, 1f));
	}

	/// <summary>
	/// A fade-in waits half a second, rises over about one second of unscaled time, holds two
	/// seconds and then starts a fade-out coroutine. That coroutine skips both waits because its
	/// target is zero.
	/// </summary>
	IEnumerator Fade(CanvasGroup group, float fromValue, float toValue)
	{
		if (toValue > 0)
		{
			yield return new WaitForSeconds(0.5f);
		}
		float timeToFade = 1;

		float distance = 0;
		float currentValue = fromValue;
		while (distance <= 1f)
		{
			distance += Time.unscaledDeltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;
		}
		if (toValue > 0)
		{
			yield return new WaitForSeconds(2f);
			timeToFade = 2;
			StartCoroutine(Fade(overLayGroup, 1f, 0));
		}
	}
}
