/*
 * Decides when a power-up drops and which one. On Awake, a single instance builds two shuffled
 * ticket lists, normal and mega. Each type gets one ticket per 10 units of its backend
 * probability, doubled when it matches the selected character's multipliedPowerUp. ReportProgress
 * adds progress toward per-character thresholds, which are read once after each reset, and raises
 * the normal or mega flag. GeneratePowerUp asks GameManager to place the next ticket in cyclic
 * order. It clears the flag only when placement succeeds, so a failed attempt is retried on the
 * next call.
 */
using System.Collections.Generic;
using Rays;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rays
{
    public class PowerupSpawnLogic : MonoBehaviour
    {
        private const float INITIAL_PROBABILITY_VALUE = 1.0f;

        [SerializeField]
        private Timer _timer;

        /// <summary>
        /// In the editor these replace the backend drop times unless _useBackendInfo is true.
        /// </summary>
        private int TEST_NORMAL_POWERUP_TIME = 40;
        private int TEST_MEGA_POWERUP_TIME = 80;

        private static PowerupSpawnLogic _instance;

        private float _currentProgress;
        private float _currentMegaProgress;

        private int _currentNormalPowerUp;
        private int _currentMegaPowerUp;

        private bool _useBackendInfo;

        List<PowerupType> _normalPowerups = new List<PowerupType>();
        List<PowerupType> _megaPowerUps = new List<PowerupType>();

        private bool _generateNormalPowerup;
        private bool _generateMegaPowerup;

        private float _timeToGenerateNormal;
        private float _timeToGenerateMega;

        private bool _spawnPowerUpAfterTutorial = true;

        public static PowerupSpawnLogic Instance
        {
            get { return _instance; }
        }

        // Use this for initialization
        void Awake()
        {
            // A second copy destroys its own GameObject and returns before touching the static, so
            // the ticket lists are built for the first instance only.
            if(_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            FillNormalPowerUps();
            FillMegaPowerUps();

            ResetProbabilities();
        }

        /// <summary>
        /// Works once: the first call raises the normal flag, and later calls do nothing.
        /// </summary>
        public void SpawnPowerUpAfterTutorial()
        {
            if(_spawnPowerUpAfterTutorial)
            {
                _spawnPowerUpAfterTutorial = false;
                _generateNormalPowerup = true;
            }
        }

        void FillMegaPowerUps()
        {
            List<PowerupType> _cubezillaPowerUp = GetTickets(BackendGameData.Variables.CUBEZILLA_POWERUP_PROBABILITY, PowerupType.Cubezilla);
            List<PowerupType> _boostPowerUp = GetTickets(BackendGameData.Variables.BOOST_POWERUP_PROBABILITY, PowerupType.SpeedBoost);

            List<PowerupType> _megaOrderedPowerUps = new List<PowerupType>();

            _megaOrderedPowerUps = AddToList(_megaOrderedPowerUps, _cubezillaPowerUp);
            _megaOrderedPowerUps = AddToList(_megaOrderedPowerUps, _boostPowerUp);

            _megaPowerUps = RandomizeList(_megaOrderedPowerUps);
        }

        void FillNormalPowerUps()
        {
            List<PowerupType> _coinsPowerup = GetTickets(BackendGameData.Variables.COINS_POWERUP_PROBABILITY, PowerupType.CoinPowerup);
            List<PowerupType> _freezePowerup = GetTickets(BackendGameData.Variables.FREEZE_POWERUP_PROBABILITY, PowerupType.FreezePowerup);
            List<PowerupType> _wallsPowerup = GetTickets(BackendGameData.Variables.WALLS_POWERUP_PROBABILITY, PowerupType.WallPowerup);
            List<PowerupType> _shieldPowerup = GetTickets(BackendGameData.Variables.SHIELD_POWERUP_PROBABILITY, PowerupType.Shield);

            List<PowerupType> _normalOrderedPowerUps = new List<PowerupType>();

            _normalOrderedPowerUps = AddToList(_normalOrderedPowerUps, _coinsPowerup);
            _normalOrderedPowerUps = AddToList(_normalOrderedPowerUps, _freezePowerup);
            _normalOrderedPowerUps = AddToList(_normalOrderedPowerUps, _wallsPowerup);
            _normalOrderedPowerUps = AddToList(_normalOrderedPowerUps, _shieldPowerup);

            _normalPowerups = RandomizeList(_normalOrderedPowerUps);
        }

        List<PowerupType> AddToList(List<PowerupType> pBaseList, List<PowerupType> pAddList)
        {
            for(int i = 0; i != pAddList.Count; i++)
            {
                pBaseList.Add(pAddList[i]);
            }
            return pBaseList;
        }

        List<PowerupType> RandomizeList(List<PowerupType> pOrderedList)
        {
            List<PowerupType> _randomizedList = new List<PowerupType>();
            // Each pass draws a random remaining index (Random.Range with ints excludes the max)
            // and moves that entry, which gives a shuffled copy and leaves the input list empty.
            while(pOrderedList.Count > 0)
            {
                int _index = Random.Range(0, pOrderedList.Count);
                _randomizedList.Add(pOrderedList[_index]);
                pOrderedList.RemoveAt(_index);
            }
            return _randomizedList;
        }

        List<PowerupType> GetTickets(BackendGameData.Variables pBackEndVariable, PowerupType pType)
        {
            List<PowerupType> _generatedTickets = new List<PowerupType>();

            int _ticketeAmount = 0;

            if(BackendGameData.Instance != null)
            {
                // Example: a probability of 35 gives (int)3.5 = 3 tickets, and anything under 10
                // gives none, so that type never drops.
                _ticketeAmount = (int)(BackendGameData.Instance.GetFloatKey(pBackEndVariable, INITIAL_PROBABILITY_VALUE) / 10f);
            }

            // Doubling comes after truncation, so 35 gives 3 tickets and then 6.
            if(GameData.currentGameData != null && GameData.currentGameData.SelectedCharacter.multipliedPowerUp == pType)
            {
                _ticketeAmount *= 2;
            }
               

            for(int i = 0; i < _ticketeAmount; i++)
            {
                _generatedTickets.Add(pType);
            }
            return _generatedTickets;
        }

        public void ResetProbabilities()
        {
            _currentProgress = 0;
            _generateMegaPowerup = false;
            _generateNormalPowerup = false;
            // This clears normal progress and both flags, and makes the drop times be read again
            // on the next report. Mega progress is left as it is.
            _assignValues = true;
        }

        public void GeneratePowerUp()
        {
            if(_generateNormalPowerup)
            {
                // The modulo cycles through the shuffled tickets. An empty list makes Count zero,
                // and the modulo then throws.
                PowerupType _typeToGenerate = _normalPowerups[_currentNormalPowerUp % _normalPowerups.Count];

                // The ticket index and the flag advance only when GameManager reports that the
                // placement worked.
                if(GameManager.Instance.GeneratePowerUp(_typeToGenerate))
                {
                    _currentNormalPowerUp++;
                    _generateNormalPowerup = false;
                }
            }
            else if(_generateMegaPowerup)
            {
                // This is reached only while no normal drop is pending, so a pending normal
                // request holds back a mega one.
                PowerupType _typeToGenerate = _megaPowerUps[_currentMegaPowerUp % _megaPowerUps.Count];
                if(GameManager.Instance.GeneratePowerUp(_typeToGenerate))
                {
                    _generateMegaPowerup = false;
                    _generateNormalPowerup = false;
                    _currentMegaPowerUp++;
                }
            }
        }

        private bool _assignValues = true;
        public bool AssignValues
        {
            get { return _assignValues; }
            set { _assignValues = value; }
        }

        private void AssignValuesAccordingToCharacter(Characters.CharacterType pType)
        {
            // Drop times come from the character type passed with the first report after a reset,
            // and later reports in that run do not change them.
            if(_assignValues)
            {
                _assignValues = false;

                _timeToGenerateNormal = BackendGameData.Instance.GetFloatKey(pType, BackendGameData.Variables.NORMAL_POWERUP_DROP_RATE_TIME);
                _timeToGenerateMega = BackendGameData.Instance.GetFloatKey(pType, BackendGameData.Variables.MEGA_POWERUP_DROP_RATE_TIME);

            }
        }

        public void ReportProgress(float pProgress, Characters.CharacterType pType)
        {
            AssignValuesAccordingToCharacter(pType);

            if(!_useBackendInfo && Application.isEditor)
            {
                _timeToGenerateNormal = TEST_NORMAL_POWERUP_TIME;
                _timeToGenerateMega = TEST_MEGA_POWERUP_TIME;
            }
                
            // Example: with the editor normal time of 40 and a report of 1 per call, the 40th call
            // reaches 40 and raises the normal flag.
            _currentProgress += pProgress;
            _currentMegaProgress += pProgress;

            // Mega is checked first and also zeroes normal progress, so both flags rise in one
            // call only if the normal time is zero or less.
            if(_currentMegaProgress >= _timeToGenerateMega && GameManager.Instance.Character.OnBoostMode == false)
            {
                _currentMegaProgress = 0;
                _currentProgress = 0;

                _generateMegaPowerup = true;
            }

            // During boost mode, progress keeps adding up but no flag is raised, so the first
            // report after boost ends can fire at once.
            if(_currentProgress >= _timeToGenerateNormal && GameManager.Instance.Character.OnBoostMode == false)
            {
                _currentProgress = 0;

                _generateNormalPowerup = true;

            }
        }
    }
}
