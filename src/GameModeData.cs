/*
 * Holds one game mode's wave list as a ScriptableObject, parsed from XML into AttackWave objects
 * on demand. LoadData picks the source. Tutorial assets read their bundled text directly.
 * Otherwise the bundled text is first copied into the PlayerPrefs cache if the stored cache
 * version is below the current one. Then the server copy, the cache and the bundled text are tried
 * in turn until one parses. A non-null wave list marks the data as loaded until ResetGameMode
 * clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameModeData : ScriptableObject 
{

//	------------------------------------------------------------------------
//	MEMBERS
	//////////////////////////////////////////////////////////////////
	//	CLASS MEMBERS
	#region Members
	
	//////////////////////////////////////////////////////////////////
	//	SERIALIZED MEMBERS
	//////////////////////////////////////////////////////////////////
	[SerializeField] private TextAsset _data;
	[SerializeField] private Rays.GameMode _gameMode;
	[SerializeField] private bool _isTutorial;

	// cache version control
	int GAMEPLAYDATA_VERSION = 2;
	/// <summary>
	/// The version is stored per game mode, with the mode name appended to this key; raising
	/// GAMEPLAYDATA_VERSION makes the next load overwrite the cached XML with the bundled text.
	/// </summary>
	string GAMEPLAYDATA_VERSION_KEY = "GAMEPLAYDATA_VERSION_KEY";

	private static bool _forceLocalData = false;

	//gamemode specific
	List<AttackWave> _waves;
	XMLReader _dataSetReader = null;

    #endregion

	public GameModeData(){
	}

	public Rays.GameMode GameplayModeType
	{
		get { return _gameMode; }
	}

	public List<AttackWave> Waves 
	{ 
		get { return _waves; } 
	}
	
	public bool IsLoaded
	{
		get{ return _waves != null; }
	}

	void ValidateCacheVersion()
	{
		if( PlayerPrefs.GetInt( GAMEPLAYDATA_VERSION_KEY + _gameMode.ToString(), 0 ) < GAMEPLAYDATA_VERSION )
		{
			PlayerPrefs.SetString(_gameMode.ToString(), _data.text);
			PlayerPrefs.SetInt(GAMEPLAYDATA_VERSION_KEY + _gameMode.ToString(), GAMEPLAYDATA_VERSION);
			PlayerPrefs.Save();
		}
	}
	
	public void LoadData()
	{
        // Cleared on every call, so within LoadData only _isTutorial can select the bundled-text
        // path.
        _forceLocalData = false;

        if (!IsLoaded) 
		{
			if( _isTutorial || _forceLocalData ){
				ReadData(_data.text);
            }
            else {
				ValidateCacheVersion();
                // Short-circuit order: the cache is read only if the server read fails, and the
                // bundled text only if both fail.
                if (!ReadDataFromServer() && !ReadDataFromCache()) {
					ReadData(_data.text);
				}
			}
		}

	}
	
	bool ReadDataFromServer()
	{
		if (BackendGameData.Instance != null) 
		{
			string data = BackendGameData.Instance.ReadGamePlayData (_gameMode);
			return ReadData(data);
		}
		return false;
	}
	
	bool ReadDataFromCache()
	{
		string data = PlayerPrefs.GetString(_gameMode.ToString (), string.Empty);	
		return ReadData (data);
	}
		
	bool ReadData (string pData)
	{
		// Null passes this check, but it makes Load throw, and the catch below turns that into
		// false.
		if (pData == string.Empty) 
		{
			return false;
		}

		try
		{			
			_dataSetReader = new XMLReader();
			_dataSetReader.Load(pData);
			
			// The list is created before the tags are read, so an exception after this point still
			// returns false but leaves IsLoaded true with the waves added so far.
			_waves = new List<AttackWave>();
			List<XMLTag> waves = _dataSetReader.Children["gamemode"].ChildrenList["wave"];
			
			for(int i=0; i!= waves.Count; i++){
				_waves.Add(new AttackWave(waves[i]));
			}
			return true;
		} 
		catch( Exception ) 
		{
			return false;
		}
	}



	/// <summary>
	/// Loads on demand before summing each wave's WaveDuration.
	/// </summary>
	public float TotalDuration(){
		
		if(!IsLoaded){
			LoadData();
		}
		
		float total = 0.0f;
		for(int i=0; i!= _waves.Count; i++){
			total += _waves[i].WaveDuration;
		}
		
		return total;
	}
	
	/// <summary>
	/// Expects loaded data, because _waves is null before LoadData and after ResetGameMode.
	/// </summary>
	public void ResetProbabilities()
	{
		for(int i = 0; i < _waves.Count; i++)
		{		
			_waves[i].ResetProbabilities();
		}
	}
	
	public void ResetGameMode ()
	{
		//Clean the gamemode to have it reload the data
		_waves = null;
	}
	
	//	END OF CLASS
}
