/*
 * Drives combat state transitions for a bot. StateActions maps each listed BotCombatState to a
 * handler that inspects the bot and may overwrite bot.currentState. Each handler changes state at
 * most once per call. Handlers that test low HP do so before weapon readiness, and readiness is
 * tested before target distance, so repeated calls step the bot through hunting, pursuit, attack,
 * evasion and fleeing. AmmoHunt is the only handler that also acts, by refreshing the ammo target
 * and possibly firing the tractor beam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BotStateUtility
{
    /// <summary>
    /// Looking up a state not listed here through the indexer throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<BotCombatState, Action<BotController>> StateActions = new()
    {
        { BotCombatState.Idle, Idle },
        { BotCombatState.AmmoHunt, AmmoHunt },
        { BotCombatState.EnemyHunt, EnemyHunt },
        { BotCombatState.PlanePursuit, PlanePursuit },
        { BotCombatState.PlaneDogfight, PlaneDogfight },
        { BotCombatState.LifelineApproach, LifelineApproach },
        { BotCombatState.StrafeRun, StrafeRun },
        { BotCombatState.Evade, Evade },
        { BotCombatState.Flee, Flee },
        { BotCombatState.Reposition, Reposition },
    };

    private static void Idle(BotController bot)
    {
        // Any readiness other than NotReady, partial included, is enough to start hunting enemies.
        bot.currentState = bot.GetWeaponReadiness() == WeaponReadiness.NotReady
            ? BotCombatState.AmmoHunt
            : BotCombatState.EnemyHunt;
    }

    private static void AmmoHunt(BotController bot)
    {
        if (bot.IsHPLow())
        {
            bot.currentState = BotCombatState.Flee;
            return;
        }

        bot.UpdateAmmoTarget();

        if (bot.GetWeaponReadiness() != WeaponReadiness.NotReady)
        {
            bot.currentState = BotCombatState.EnemyHunt;
            return;
        }

        if (bot.ammoTarget)
        {
            float dist = Vector3.Distance(bot.transform.position, bot.ammoTarget.position);

            // Fires only in the band beyond 30 units and within beam range. With a range of 80,
            // targets 25 or 90 away get no shot, but one 50 away does.
            if (dist > 30f && dist <= bot.TractorBeam.Range)
            {
                bot.TractorBeam.Fire();
            }
        }
    }

    private static void EnemyHunt(BotController bot)
    {
        if (bot.IsHPLow())
        {
            bot.currentState = BotCombatState.Flee;
            return;
        }

        if (bot.GetWeaponReadiness() == WeaponReadiness.NotReady)
        {
            bot.currentState = BotCombatState.AmmoHunt;
            return;
        }

        if (!bot.target) return;

        if (bot.target.TryGetComponent(out Controller _))
            bot.currentState = BotCombatState.PlanePursuit;
        else if (bot.target.TryGetComponent(out Lifeline _))
            bot.currentState = BotCombatState.LifelineApproach;
    }

    private static void PlanePursuit(BotController bot)
    {
        if (!bot.target)
        {
            bot.currentState = BotCombatState.EnemyHunt;
            return;
        }

        float dist = Vector3.Distance(bot.transform.position, bot.target.position);
        var weapon = bot.WeaponHandler.GetSelectedWeapon();
        var readiness = bot.GetWeaponReadiness();

        // Dogfight needs full readiness and the target within 80% of weapon range. With range 100,
        // a target 75 away switches and one 85 away keeps pursuit; partial readiness also keeps
        // pursuit.
        if (weapon && dist <= weapon.range * 0.8f && readiness == WeaponReadiness.FullyReady)
            bot.currentState = BotCombatState.PlaneDogfight;
        else if (readiness == WeaponReadiness.NotReady)
            bot.currentState = BotCombatState.AmmoHunt;
    }

    private static void PlaneDogfight(BotController bot)
    {
        // Anything short of FullyReady, partial included, sends the bot to Evade.
        if (!bot.target)
            bot.currentState = BotCombatState.EnemyHunt;
        else if (bot.GetWeaponReadiness() != WeaponReadiness.FullyReady)
            bot.currentState = BotCombatState.Evade;
    }

    private static void LifelineApproach(BotController bot)
    {
        if (!bot.target)
        {
            bot.currentState = BotCombatState.EnemyHunt;
            return;
        }

        float dist = Vector3.Distance(bot.transform.position, bot.target.position);
        var weapon = bot.WeaponHandler.GetSelectedWeapon();

        // Uses the full weapon range and no readiness test, unlike PlanePursuit.
        if (weapon && dist <= weapon.range)
            bot.currentState = BotCombatState.StrafeRun;
        else if (bot.GetWeaponReadiness() == WeaponReadiness.NotReady)
            bot.currentState = BotCombatState.AmmoHunt;
    }

    private static void StrafeRun(BotController bot)
        => bot.currentState = BotCombatState.LifelineApproach;

    private static void Evade(BotController bot)
    {
        // With HP not low and partial readiness, no branch applies and the bot stays in Evade.
        if (bot.IsHPLow()) bot.currentState = BotCombatState.Flee;
        else if (bot.GetWeaponReadiness() == WeaponReadiness.FullyReady)
            bot.currentState = BotCombatState.EnemyHunt;
        else if (bot.GetWeaponReadiness() == WeaponReadiness.NotReady)
            bot.currentState = BotCombatState.AmmoHunt;
    }

    private static void Flee(BotController bot)
    {
        // While HP stays low neither branch applies, so the bot keeps fleeing.
        if (!bot.IsHPLow() && bot.GetWeaponReadiness() != WeaponReadiness.NotReady)
            bot.currentState = BotCombatState.EnemyHunt;
        else if (!bot.IsHPLow())
            bot.currentState = BotCombatState.AmmoHunt;
    }

    private static void Reposition(BotController bot)
        => bot.currentState = BotCombatState.EnemyHunt;
}
