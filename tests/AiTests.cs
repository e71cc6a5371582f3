/*
 * Plays versus matches through menu commands and checks how the computer opponent behaves. The
 * end-to-end tests let it fight the player, and the rule tests sample its rolls, its new goals and
 * its block choices many times. Each sampled rate must fall within 4 percentage points of the rate
 * in the AI row it uses. P, Npc and Ai look up the one fighter of each kind in the scene, so they
 * only work once a fight has started. Row reads the AIControl's private aiParam field, so it shows
 * which config row the difficulty selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The computer opponent: it fights on its own, reacts to the player, uses the difficulty's AI row; then its rolls and goal rules.</summary>
public class AiTests : GameTest
{
    static PlayerControl P => UnityEngine.Object.FindObjectOfType<PlayerControl>();
    static NpcControl Npc => UnityEngine.Object.FindObjectOfType<NpcControl>();
    static AIControl Ai => Npc.aiControl;
    /// <summary>
    /// Reflection reads the field that AIControl keeps to itself; if the field is renamed, GetField
    /// returns null and this property throws a NullReferenceException.
    /// </summary>
    static ConfigAIRecord Row => (ConfigAIRecord)typeof(AIControl).GetField("aiParam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ai);

    /// <summary>Versus from the main menu: difficulty taps (from the saved one), P1 and P2 by picker slot; returns when the fight starts.</summary>
    void Versus(int difficultyTaps, int p1 = 1, int p2 = 2)
    {
        Run("tap OnStartGame");
        // Each tap cycles onward from the difficulty already saved, so the same tap count can land
        // on different difficulties within one test, as the two Versus(2) calls in
        // TheDifficultyPicksTheAiRow do.
        for (int i = 0; i < difficultyTaps; i++) Run("tap OnDifficultChange");
        Run("tap OnGo", "tap BTN_CHOOSE " + p1, "tap OnP1ChooseDone", "tap BTN_CHOOSE " + p2, "tap OnP2ChooseDone");
        WaitForTheFight();
    }

    void WaitForTheFight()
    {
        // Polls in 0.1 s steps, at most 100 times (10 s of game time), until the pause button
        // appears in the screen dump, which marks a running fight; if it never appears, this
        // returns without failing.
        for (int i = 0; i < 100 && !Run("show").Contains("[OnPause]"); i++) Run("wait 0.1");
    }

    /// <summary>
    /// Counts how many of n trials return true, as a percentage; for example, 230 true out of 1000
    /// gives 23.0.
    /// </summary>
    static double Percent(int n, Func<bool> trial) => Enumerable.Range(0, n).Count(_ => trial()) * 100.0 / n;

    // ---- played end to end ----

    [Fact]
    public void LeftAloneTheOpponentUsesEveryMoveAndWins()
    {
        Versus(2, p2: 1); // EASY, against a fighter with two power levels
        // Seeding after the fight starts makes the opponent's rolls, and so its moves, repeat on
        // every run.
        UnityEngine.Random.InitState(3);
        var every = new HashSet<StateID> { StateID.ChargeEnergyStateID, StateID.MoveStateID, StateID.AtkComboStateID, StateID.SuperMoveStateID,
            StateID.CounterStateID, StateID.NormalMoveStateID, StateID.UltimateMoveStateID, StateID.DashStateID, StateID.WinStateID };
        var seen = new HashSet<StateID>();
        int level = 0;
        // Up to eight matches are played; the loop stops early once every listed state has been
        // seen and the opponent has reached power level 1.
        for (int match = 0; match < 8 && !(seen.IsSupersetOf(every) && level == 1); match++) // replays until every move was seen
        {
            // After a loss, the 10 s wait lets the end screen appear before the replay button is
            // tapped.
            if (match > 0) { Run("wait 10", "tap OnReplay"); WaitForTheFight(); }
            Assert.Equal(500, P.HP);
            // the player only blocks, and falls all the same
            for (int i = 0; i < 1000 && !P.isDead; i++) { Run("hold K 0.05"); seen.Add(Npc.stateID); level = Math.Max(level, Npc.currentPowerLevel); }
            Assert.True(P.isDead);
        }
        Assert.Superset(every, seen);
        Assert.Equal(1, level);
    }

    [Fact]
    public void TheOpponentBlocksIsKnockedBackAndThinksAgain()
    {
        Versus(0);
        UnityEngine.Random.InitState(1);
        bool blocked = false, knockedBack = false;
        for (int i = 0; i < 300 && !(blocked && knockedBack) && !P.isDead; i++)
        {
            // dx's sign says which side of the player the opponent stands on; a move with the same
            // sign is away from the player. With the opponent at 200 and the player at -200, dx is
            // 400, so moving to 230 gives 30 * 400 > 0: a knockback.
            float before = Npc.transform.position.x, dx = before - P.transform.position.x;
            // U fires a ki blast when at least 10 KI is left; otherwise L is held for half a
            // second to charge.
            Run(P.KI >= 10 ? "press U" : "hold L 0.5", "wait 0.3"); // ki blasts, charging when short of KI
            blocked |= Npc.stateID == StateID.BlockStateID;
            knockedBack |= Npc.stateID == StateID.HitNormalStateID && (Npc.transform.position.x - before) * dx > 0;
        }
        Assert.True(blocked && knockedBack);
        // With the player no longer acting, a minute is enough for the opponent to finish the
        // fight and reach its win state.
        Run("wait 60");
        Assert.Equal(StateID.WinStateID, Npc.stateID);
    }

    [Fact]
    public void TheDifficultyPicksTheAiRow()
    {
        Versus(2); // EASY against Frost (ai_level 1)
        Assert.Equal((0, 1), (Row.diffcult, Row.id));
        Run("tap OnPause", "tap OnExit");
        Versus(2); // EASY -> MEDIUM -> HARD
        Assert.Equal((2, 7), (Row.diffcult, Row.id));

        GameManager gm = SingletonMono<GameManager>.I;
        // GameManager fields are set directly, so GetEnemyAILevel is checked for each difficulty
        // and opponent pair without playing a match.
        foreach (var (difficulty, npc, id) in new[] { (GameDifficult.EASY, 0, 0), (GameDifficult.MEDIUM, 5, 5), (GameDifficult.HARD, 3, 6) })
        {
            gm.gameDifficult = difficulty;
            gm.npc = npc;
            Assert.Equal(id, gm.GetEnemyAILevel());
        }
    }

    // ---- rules ----

    [Fact]
    public void RollsFollowTheRatesAndMeleeGoalsSplitOneRoll()
    {
        Versus(0);
        ConfigAIRecord row = Row;
        // A rate of 0 never fires and a rate of 100 always does; the row's melee_rate only has to
        // land within ±4 over 2000 rolls.
        Assert.Equal(0, Percent(1000, () => Ai.WillActive(0)));
        Assert.Equal(100, Percent(1000, () => Ai.WillActive(100)));
        Assert.InRange(Percent(2000, () => Ai.WillActive(row.melee_rate)), row.melee_rate - 4, row.melee_rate + 4);

        // All melee goals come from one roll, so the counter share is whatever combo and strong
        // attacks leave: 100 - atk_combo_rate - atk_strong_rate, give or take 4.
        List<TaskIndex> tasks = Enumerable.Range(0, 2000).Select(_ => Ai.ChooseMeleeTask()).ToList();
        double Share(TaskIndex t) => tasks.Count(x => x == t) * 100.0 / tasks.Count;
        Assert.InRange(Share(TaskIndex.WantToAtk), row.atk_combo_rate - 4, row.atk_combo_rate + 4);
        Assert.InRange(Share(TaskIndex.WantToStrongAtk), row.atk_strong_rate - 4, row.atk_strong_rate + 4);
        Assert.InRange(Share(TaskIndex.WantToCounter), 96 - row.atk_combo_rate - row.atk_strong_rate, 104 - row.atk_combo_rate - row.atk_strong_rate);
    }

    [Fact]
    public void NewGoalsPutChargingAndTransformingFirstAndOnlyMeleeWhenClose()
    {
        Versus(0, p1: 2, p2: 1); // the player (Frost) is at its top level, the opponent (Ember) is not
        TaskIndex Think(float gap, float ki)
        {
            // Clearing the current task first makes each IdleStateThinking call pick a new goal
            // instead of keeping the one before.
            Ai.ForceStopTask();
            Npc.transform.position = P.transform.position + new Vector3(gap, 0f, 0f);
            Npc.KI = ki;
            Ai.IdleStateThinking();
            return Ai.currentTask;
        }
        // At a 300 gap with only 20 KI, every one of 200 thinks chooses to charge; with full KI,
        // every one chooses to transform, since the opponent is below its top level.
        Assert.Equal(new[] { TaskIndex.WantToChargeEnergy }, Enumerable.Range(0, 200).Select(_ => Think(300f, 20f)).Distinct());
        Assert.Equal(new[] { TaskIndex.WantToTransform }, Enumerable.Range(0, 200).Select(_ => Think(300f, Npc.maxKI)).Distinct());

        // At a 40 gap, the melee roll either fails (None) or chooses one of the three melee goals,
        // and it succeeds at about melee_rate percent.
        List<TaskIndex> near = Enumerable.Range(0, 2000).Select(_ => Think(40f, 50f)).ToList();
        Assert.Subset(new HashSet<TaskIndex> { TaskIndex.None, TaskIndex.WantToAtk, TaskIndex.WantToStrongAtk, TaskIndex.WantToCounter }, near.ToHashSet());
        Assert.InRange(near.Count(t => t != TaskIndex.None) * 100.0 / near.Count, Row.melee_rate - 4, Row.melee_rate + 4);
    }

    [Fact]
    public void AlertsAreBlockedAtTheRatesOfTheAiRow()
    {
        Versus(0);
        double BlockRate(StateID alert, float gap) => Percent(2000, () =>
        {
            // Each trial starts from the move state and a cleared task, and ends by clearing the
            // alert, so no alert carries into the next trial.
            Ai.ForceStopTask();
            Npc.ChangeState(Npc.moveState);
            Npc.transform.position = P.transform.position + new Vector3(gap, 0f, 0f);
            Ai.Alert(alert);
            Ai.MoveStateThinking();
            Ai.ResetAlertData();
            return Npc.stateID == StateID.BlockStateID;
        });
        ConfigAIRecord row = Row;
        // A ki blast alert at a 300 gap is blocked at defend_rate; a combo alert at 120 is blocked
        // at counter_atk_rate; a combo at 300 and an idle alert are never blocked.
        Assert.InRange(BlockRate(StateID.NormalMoveStateID, 300f), row.defend_rate - 4, row.defend_rate + 4);
        Assert.InRange(BlockRate(StateID.AtkComboStateID, 120f), row.counter_atk_rate - 4, row.counter_atk_rate + 4);
        Assert.Equal(0, BlockRate(StateID.AtkComboStateID, 300f));
        Assert.Equal(0, BlockRate(StateID.IdleStateID, 120f));
    }
}
