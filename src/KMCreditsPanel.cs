/*
 * Credits panel: it activates itself, waits half a second, hides and reports that initialization
 * is finished. While shown it displays the back button, and the shared buttons panel is switched
 * off once this panel is fully hidden.
 */
using UnityEngine;
using System.Collections;

public class KMCreditsPanel : KMTweenedPanel {

	public override void Initialize ()
	{
        base.Initialize();
		gameObject.SetActive(true);
		// Activation comes first because the coroutine cannot start on an inactive object.
		StartCoroutine(InitializeCoroutine());
	}
	
	IEnumerator InitializeCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		NotifyFinishedInitializing();
	}
	
	public override void runInTween()
	{
		base.runInTween();
		NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
		KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.BACK, _mainPanel.depth);
	}
	
	public override void runOutTween(KMTweenedPanel nextPanel)
	{
		base.runOutTween(nextPanel);
		KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.BACK);
	}
	
	/// <summary>
	/// Opens the device's mail handler through a mailto link.
	/// </summary>
	public void SendMail() {		
		Application.OpenURL("mailto:appinfo@studio.example");
	}
	
	protected override void OnFullyHidden()
	{
		base.OnFullyHidden();
        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
	}
}
