/*
 * Shows the portrait of the fighter whose config index is stored in GameManager.I.npc, and OK
 * returns to the arcade view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockFighterView : View
{
    public Image newFighterImage;

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
        // Uses the npc index as a row of the fighter config records.
        ConfigFighterRecord fighterRecord = ConfigDataManager.configFighter.records[GameManager.I.npc]; 
        newFighterImage.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, fighterRecord.image));
    }

    public void OnOK()
    {
        ViewManager.SwitchView(ViewIndex.ArcadeView);
    }

    public override bool PreWalkIn()
    {
        UI2DManager.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }
}
