/// <summary>
/// Credits view that ends the loading overlay once shown and, on close, returns to the previous
/// view through the loading transition.
/// </summary>
public class CreditView : View
{
	public override void WalkedIn(){
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView (null);
	}

	public void OnClose(){
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView (()=> {
			ViewManager.SwitchPrevious();
		});
	}
}
