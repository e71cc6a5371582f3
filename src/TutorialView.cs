/*
 * Tutorial screen that pages through the tutorialStep objects, keeping only the current one
 * active. Next and previous wrap around at both ends. WalkedIn starts music and ends the loading
 * overlay, and OnBack starts the overlay before returning to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : View
{
    public GameObject[] tutorialStep;
    /// <summary>
    /// Setup does not reset it, so returning to the view reopens the last step shown.
    /// </summary>
    int currentStep = 0;
    public override void Setup(ViewParams viewParams)
    {
        ShowStep();
    }

    public override bool PreWalkIn()
    {
        UI2DManager.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        AudioManager.I.PlayMusic(MusicIndex.MAIN);
        GlobalGUI.I.loadUIView.EndLoadView();
    }

    public override void WalkedOut()
    {
        AudioManager.I.StopMusic();
    }

    public void OnNext()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
        currentStep += 1;
        // Wraps forward: with 3 steps, step 2 moves to 3 and then back to 0.
        if(currentStep >= tutorialStep.Length)
        {
            currentStep = 0;
        }
        ShowStep();
    }

    public void OnPre()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
        currentStep -= 1;
        // Wraps backward: step 0 moves to -1 and then to step 2 when there are 3 steps.
        if (currentStep < 0)
        {
            currentStep = tutorialStep.Length - 1;
        }
        ShowStep();
    }

    void ShowStep()
    {
        // Every step is visited so that the previously shown one is turned off.
        for(int i =0, max = tutorialStep.Length; i < max; i++)
        {
            tutorialStep[i].SetActive(i == currentStep);
        }
    }

    public void OnBack()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        GlobalGUI.I.loadUIView.StartoadView(() =>
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView);
        });
    }
}
