/*
 * Persists the player's GameData with BinaryFormatter to savedGames.gd under
 * Application.persistentDataPath, and starts the game's data singletons. Awake first installs the
 * serialized CharactersDataSet as CharactersDataSet.Instance, which it uses later on. It then
 * loads character data and the save file, and initialises unlockables, backend game data and SKU
 * data. Save can also push user data to the backend, with publisher data pushed from the callback.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using PlayFab.ClientModels;

public class SaveLoadManager : MonoBehaviour 
{	
	[SerializeField] private CharactersDataSet _charactersData;
	
	void Awake ()
	{
		CharactersDataSet.Instance = _charactersData;
		GameData.LoadCharacterData ();
		
		Load ();

		CharactersDataSet.Instance.ReadInitialUnlockableData ();
		BackendGameData.Initialize();
        Monetization.SkusData.Initialize();
    }

	#region loadingSaving
	public static void Save (bool pSaveBackend = true)
	{
		BinaryFormatter bf = new BinaryFormatter ();
		// File.Create overwrites any existing save.
		FileStream file = File.Create (Application.persistentDataPath + "/savedGames.gd");
		bf.Serialize (file, GameData.currentGameData);
		file.Close ();
		PlayerPrefs.Save ();
		
		if(pSaveBackend)
		{
			// OnUserDataSaved is passed as the result callback and triggers the publisher-data
			// update, so the two backend writes run in sequence.
			PelratraBackEndManager.SetUserData (OnUserDataSaved, null);
		}
    }

	public static void OnUserDataSaved(UpdateUserDataResult pResult)
	{
		PelratraBackEndManager.SetUserPublisherData (null, null);
	}

	public static void Load ()
	{
		// A missing file resets GameData to defaults. A file that fails to deserialize, or an I/O
		// error while reading it, leads to the file being deleted and the data reset as well.
		if (File.Exists (Application.persistentDataPath + "/savedGames.gd")) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (Application.persistentDataPath + "/savedGames.gd", FileMode.Open);
			
			try {
				GameData.currentGameData = (GameData)bf.Deserialize (file);
			} catch (SerializationException except)  
			{
				Debug.Log ("Could not load save data, error type: " + except.GetType ());
				file.Close ();
				File.Delete (Application.persistentDataPath + "/savedGames.gd");
				GameData.ResetData (false);	
			} catch (IOException except) 
			{
				Debug.Log ("Could not load save data, error type: " + except.GetType ());
				file.Close ();
				File.Delete (Application.persistentDataPath + "/savedGames.gd");
				GameData.ResetData (false);	
			}
			
			file.Close ();
		} else {
			GameData.ResetData(false);
		}
	}
	#endregion
}
