/*
 * Base behaviour for a timed power-up whose UI, observers and scoring follow its start and end.
 * PowerUpStarted shows the UI only if no other power is active, notifies observers with true and
 * pauses scoring. PowerUpEnded hides the UI, notifies observers with false, runs the one-shot end
 * callback stored by ActivatePower and unpauses scoring. GetPower reads the character's normal or
 * mega duration, or the speed boost distance for a non-Cubezilla mega power, from backend data.
 * GetMaxNormalPower reads the same key for the Master character type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rays
{
    public class PowerUpCountdownLogic : MonoBehaviour
    {
        /// <summary>
        /// GetStringWithColor casts a character type's number into this enum, and the member name
        /// becomes the colour tag text. A number with no member here prints as digits.
        /// </summary>
        private enum TypeTextColor
        {
            None,
            white,
            cyan,
            green,
            yellow,
            grey
        }

        [SerializeField]
        protected PowerupType _powerUpType;

        [SerializeField]
        protected GameObject _UIContainer;

        [SerializeField]
        protected Timer _powerUpTimer;

        [SerializeField]
        protected Text _percentageLabel;

        [SerializeField]
        protected PowerUpData[] _data;

        protected float _defaultPower = 5;

        protected System.Action<PowerupType, bool> _onPowerUpStateChanged;

        [SerializeField]
        protected bool _megaPowerUp;
        System.Action _onPowerUpEnded;

        protected virtual void PowerUpStarted()
        {
            if(_UIContainer != null && !IsOtherPowerActive())
            {
                _UIContainer.SetActive(true);
            }

            if(_onPowerUpStateChanged != null)
            {
                _onPowerUpStateChanged(_powerUpType, true);
            }

            // Each start pauses scoring and each end unpauses it, so the two calls stay balanced
            // only if every start is followed by exactly one end.
            ScoreManager.Instance.PauseIndefinitely();
        }

        protected virtual void PowerUpEnded()
        {
            if(_UIContainer != null)
            {
                _UIContainer.SetActive(false);
            }

            if(_onPowerUpStateChanged != null)
            {
                _onPowerUpStateChanged(_powerUpType, false);
            }
            if(_onPowerUpEnded != null)
            {
                _onPowerUpEnded();
                // The callback is cleared after it fires, so it runs once. A later activation must
                // pass a new callback to get one.
                _onPowerUpEnded = null;
            }

            ScoreManager.Instance.UnpauseIndefinitely();
        }

        public void AddOberver(System.Action<PowerupType, bool> pObserver)
        {
            _onPowerUpStateChanged += pObserver;
        }

        public void RemoveOberver(System.Action<PowerupType, bool> pObserver)
        {
            _onPowerUpStateChanged -= pObserver;
        }

        public virtual void ActivatePower(Characters.CharacterType pCharacterType, System.Action pOnPowerupEnded = null)
        {
            // Passing null keeps any earlier callback that has not fired yet, rather than clearing
            // it.
            if(pOnPowerupEnded != null)
                _onPowerUpEnded = pOnPowerupEnded;
        }

        // Use this for initialization
        protected virtual void Initialize()
        {

            if(_UIContainer != null)
            {
                _UIContainer.SetActive(false);
            }
        }

        protected float GetPower(Characters.CharacterType pType)
        {
            if(_megaPowerUp)
            {
                if(_powerUpType == PowerupType.Cubezilla)
                {
                    return BackendGameData.Instance.GetIntKey(pType, BackendGameData.Variables.MEGA_POWERUP_DURATION);
                }
                else
                {
                    return BackendGameData.Instance.GetIntKey(pType, BackendGameData.Variables.SPEED_BOOST_DISTANCE);
                }
            }
            else
            {
                return BackendGameData.Instance.GetIntKey(pType, BackendGameData.Variables.NORMAL_POWERUP_DURATION);
            }
        }

        protected float GetMaxNormalPower()
        {
            if(_megaPowerUp)
            {
                if(_powerUpType == PowerupType.Cubezilla)
                {
                    return BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master, BackendGameData.Variables.MEGA_POWERUP_DURATION);
                }
                else
                {
                    return BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master, BackendGameData.Variables.SPEED_BOOST_DISTANCE);
                }
            }
            else
            {
                return BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master, BackendGameData.Variables.NORMAL_POWERUP_DURATION);
            }
        }

        void Awake()
        {    
            Initialize();
        }

        protected bool IsOtherPowerActive()
        {
            // This reads five singletons, and a null Instance on any of them throws here.
            return MagnetCountdownLogic.Instance.IsActive || TimeFreezeCountdownLogic.Instance.IsActive ||
                FreezeCountdownLogic.Instance.IsActive || SpeedBoostLogicManager.Instance.IsActive || CubezillaLogicManager.Instance.IsActive;
        }

        protected string GetStringWithColor(Characters.CharacterType pCharacterType, string innerText)
        {
            Characters.CharacterType type = pCharacterType;
            // Base is given the same colour name as Common.
            if(type == Characters.CharacterType.Base)
            {
                type = Characters.CharacterType.Common;
            }

            string colorString = "<color={0}>{1}</color>";

            // Example: a type whose value is 1 with innerText "x" gives "<color=white>x</color>".
            return string.Format(colorString, (TypeTextColor)type, innerText);
        }
    }
}
