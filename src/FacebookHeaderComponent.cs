/*
 * Shows the signed-in Facebook user's first name and profile picture in a header. In Awake, for
 * linked save data, it loads a PNG cached in persistent storage and the stored display name.
 * OnEnable subscribes to ConnectToFacebook.OnFacebookConnected and, if already logged in, runs
 * that handler once directly. A successful connection downloads the picture from the Graph API
 * with the current access token, shows it through a serialized material and overwrites the cache
 * file. A missing name or failed download hides the image and shows a default title.
 */
using System;
using System.Collections;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookHeaderComponent : MonoBehaviour
{
	[SerializeField] private Image _profileImage;
	[SerializeField] private Text _userName;
	[SerializeField] private Material _material;
	[SerializeField] private GameObject _imageObject;

	/// <summary>
	/// Makes the already-logged-in path in OnEnable run once per component, not on every re-enable.
	/// </summary>
	private bool _initialized;

	void Awake()
	{
		// Hidden until a texture is actually assigned.
		_imageObject.SetActive(false);
		if (GameData.currentGameData != null && GameData.currentGameData.LinkedToFacebook)
		{
			AssignProfilePic(GetCacheSprite(GetPath()));
			AssignFacebookName();
		}
	}

	private string GetPath()
	{
		// A single fixed cache file, which each successful download overwrites.
		return string.Format("{0}/profile_pic.png", Application.persistentDataPath);
	}

	private void OnFacebookConnected(bool pValue)
	{
		if (pValue)
		{
			// Only a non-empty display name starts the download.
			if (GameData.currentGameData.DisplayName != string.Empty)
			{
				AssignFacebookName();
				StartCoroutine(GetFacebookImage());
			}
			else
			{
				_imageObject.SetActive(false);
				_userName.text = "Dash 'n' Dodge";
			}
		}
		else
		{
			_userName.text = "Dash 'n' Dodge";
			_imageObject.SetActive(false);
		}
	}

	private void AssignFacebookName()
	{
		if (GameData.currentGameData.DisplayName != string.Empty && GameData.currentGameData.DisplayName != null)
		{
			// Only the first space-separated word is shown.
			string[] nameParts = GameData.currentGameData.DisplayName.Split(' ');

			if (name.Length > 0)
				_userName.text = nameParts[0];
			else
			{
				_userName.text = "Dash 'n' Dodge";
				_imageObject.SetActive(false);
			}
		}
		else
			_imageObject.SetActive(false);
	}

	private IEnumerator GetFacebookImage()
	{
		//this is to ask the API pic for a small profile picture
		string url = "https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture";

		url += "?access_token=" + AccessToken.CurrentAccessToken.TokenString;

		WWW www = new WWW(url);
		// Suspends the coroutine until the request completes.
		yield return www;

		// A received texture is both shown now and cached for the next Awake.
		if (www.texture != null)
		{
			AssignProfilePic(www.texture);
			string url_ = GetPath();
			StoreCacheSprite(url_, www.texture);
			_imageObject.SetActive(true);
		}
		else
			_imageObject.SetActive(false);
	}

	private void AssignProfilePic(Texture2D pText)
	{
		if (pText != null)
		{
			// Writes to the serialized material asset, so every Image sharing that material shows
			// this texture.
			_material.mainTexture = pText;
			_profileImage.material = _material;
			_imageObject.SetActive(true);
		}
		else
		{
			_imageObject.SetActive(false);
		}

	}

	void OnEnable()
	{
		// Subscribed here and removed in OnDisable and OnDestroy. Removing a handler that is not
		// subscribed is harmless.
		ConnectToFacebook.OnFacebookConnected += OnFacebookConnected;
		//in case we are already logged in we need to detect it on OnEnable
		if (FB.IsLoggedIn)
		{
			if (!_initialized)
			{
				_initialized = true;
				OnFacebookConnected(true);
			}
		}
	}

	void OnDisable()
	{
		ConnectToFacebook.OnFacebookConnected -= OnFacebookConnected;
	}

	void OnDestroy()
	{
		ConnectToFacebook.OnFacebookConnected -= OnFacebookConnected;
	}

	#region cache Facebook
	public static void StoreCacheSprite(string url, Texture2D tex)
	{
		// The file is overwritten. IO exceptions propagate to the caller.
		byte[] pngData = tex.EncodeToPNG();
		string cacheImagePath = url;
		File.WriteAllBytes(cacheImagePath, pngData);
	}

	public static Texture2D GetCacheSprite(string url)
	{
		// if no URL, then you're supposed to go for default one anyway
		if (string.IsNullOrEmpty(url))
			return null;

		string cacheImagePath = url;

		if (File.Exists(cacheImagePath))
		{
			byte[] pngData = File.ReadAllBytes(cacheImagePath);
			// The 4x4 size is only initial, because LoadImage resizes the texture to the decoded
			// PNG.
			Texture2D tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			tex.LoadImage(pngData);
			return tex;
		}
		return null;
	}
	#endregion
}
