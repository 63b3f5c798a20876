/*
 * Tracks whether one character is alive and, once killed, when it revives, measured against
 * GameClock game time and the per-character revive delay from CharactersDataSet. KillCharacter
 * stamps the start time from the online clock. When that clock is unavailable it marks the start
 * as pending until AssignStartReviveTime supplies it. IsAlive re-evaluates on every read and
 * writes its answer back to _alive, so reading it is what turns a dead character alive once
 * RevivalTime has passed.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterAliveData : IProgressInterface
{
    string _characterId;
    DateTime _startTime;
    bool _alive = true;
    bool _inmortal = false;
    /// <summary>
    /// While true, IsAlive reports dead whatever the elapsed time, since there is no start time to
    /// measure from yet.
    /// </summary>
    bool _pendingToAssignReviveStartTime = false;

    public CharacterAliveData(string pCharacterId)
    {
        _characterId = pCharacterId;
    }

    public bool PendingToAssignReviveStartTime { get { return _pendingToAssignReviveStartTime; } }
    public void AssignStartReviveTime(DateTime pTime)
    {
        _startTime = pTime;
        // Clearing the flag lets the next IsAlive read compare RevivalTime, now based on pTime,
        // with game time.
        _pendingToAssignReviveStartTime = false;
    }

    public void MakeInmortal()
    {
        _inmortal = true;
    }

    public TimeSpan TimeLeft
    {
        get
        {
            TimeSpan view = new TimeSpan();
            if (!IsAlive)
            {
                // Example: with RevivalTime 10:05 and game time 10:02 this returns three minutes;
                // alive characters get zero.
                view = RevivalTime - GameClock.Instance.GetGameTime();
            }
            return view;
        }
    }

    public Single CurrentProgress
    {
        get
        {
            Single view = 1;
            if (!IsAlive)
            {
                // Elapsed seconds over the revive delay: 30 s into a 120 s delay gives 0.25; alive
                // characters report 1.
                view = (Single)(GameClock.Instance.GetGameTime() - _startTime).TotalSeconds / CharactersDataSet.Instance.GetSecondsToRevive(_characterId);
            }
            return view;
        }
    }

    public float GetProgress()
    {
        return CurrentProgress;
    }

    public double Pending()
    {
        return TimeLeft.TotalSeconds;
    }

    public bool IsAlive
    {
        get
        {
            if (_characterId == "base"
                || _inmortal
                || GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_DEFINITE_REVIVAL_TIME_REDUCTION))
            {
                //Head quarters always alive
                _alive = true;
            }
            else if (_pendingToAssignReviveStartTime)
            {
                _alive = false;
            }
            else if (RevivalTime < GameClock.Instance.GetGameTime() && !_alive)
            {
                _alive = true;
            }
            return _alive;
        }
    }

    public DateTime RevivalTime
    {
        get
        {
            return _startTime.AddSeconds(CharactersDataSet.Instance.GetSecondsToRevive(_characterId));
        }
    }

    public void KillCharacter()
    {
        // Only a living character is killed, so a second call does not restart the revive timer.
        if (IsAlive)
        {
            _alive = false;

            if (GameClock.Instance.IsOnlineClockAvailable())
            {
                _startTime = GameClock.Instance.GetGameTime();
            }
            else
            {
                _pendingToAssignReviveStartTime = true;
            }
        }
    }

    public void ReviveCharacter()
    {
        _alive = true;
    }
    
}
