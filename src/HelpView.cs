/// <summary>
/// Help view that plays the back sound and returns to the previous view on close.
/// </summary>
public class HelpView : View
{
	public void OnClose(){
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		ViewManager.SwitchPrevious ();
	}
}
