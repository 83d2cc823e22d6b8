/*
 * Debug panel that shows the player's A/B test cohort and the ad pacing counters kept by
 * AdsManager. The cohort label is written on open and again after the new-cohort button reruns the
 * test setup. PanelUpdate rewrites each counter label from AdsManager every time it runs.
 */
using UnityEngine;
using TMPro;
using Wooplex.Panels;

public class ABTestPanel : WooPanel
{
	public TextMeshProUGUI CohortName;
	public TextMeshProUGUI AdImmunityText;
	public TextMeshProUGUI TimeUntilNextAdText;
	public TextMeshProUGUI DeathsUntilNextAdText;
	public TextMeshProUGUI WinsUntilNextAdText;
	public TextMeshProUGUI GamesUntilNextAdText;

	#region Callbacks

	private void OnInit()
	{
	}

	private void OnOpen()
	{
		UpdateLayout();
	}

	#endregion

	#region Private methods

	private void UpdateLayout()
	{
		CohortName.text = VoodooSauce.GetPlayerCohort();
	}

	public void OnAppleNewCohortClick()
    {
		// Reruns the A/B test setup and then refreshes the label so the new cohort shows at once.
		Singleton<AdsManager>.Instance.SetupABTests();
		UpdateLayout();
	}

	public void OnCohortClick()
    {
		VoodooSauce.ShowCohortDebugMenu();
    }

	#endregion

	private void OnOpenEnd()
	{
	}

	private void OnClose()
	{
	}

	private void OnCloseEnd()
	{
	}

	/// <summary>
	/// Maps -1 to "N/A" and 0 to "Ready"; any other value prints as a number, so 3 gives "3".
	/// </summary>
	private string GetReadableString(int amount)
	{
		if (amount == -1)
		{
			return "N/A";
		}
		else if (amount == 0)
		{
			return "Ready";
		}
		return amount.ToString();
	}

	private string GetImmuneString()
	{
		if (Singleton<AdsManager>.Instance.GetAdImmunity())
		{
			return " (Immune)";
		}
		return "";
	}

	private void PanelUpdate()
	{
		AdImmunityText.text = "Ad Immunity: " + (Singleton<AdsManager>.Instance.GetAdImmunity() ? "True" : "False");
		TimeUntilNextAdText.text = "Time Left: " + GetReadableString(Singleton<AdsManager>.Instance.GetTimeUntilNextAd());
		// The immunity suffix goes on the wins, deaths and games labels but not on the time label.
		WinsUntilNextAdText.text = "Wins Left: " + GetReadableString(Singleton<AdsManager>.Instance.GetWinsUntilNextAd()) + GetImmuneString();
		DeathsUntilNextAdText.text = "Deaths Left: " + GetReadableString(Singleton<AdsManager>.Instance.GetDeathsUntilNextAd()) + GetImmuneString();
		GamesUntilNextAdText.text = "Games Left: " + GetReadableString(Singleton<AdsManager>.Instance.GetGamesUntilNextAd()) + GetImmuneString();
	}
}
