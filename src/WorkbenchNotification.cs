using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge that shows how many workbenches have finished work ready to collect.
/// </summary>
public class WorkbenchNotification : MonoBehaviour
{
    [SerializeField]
    private Text _counter;
    [SerializeField]
    private GameObject _parent;

    void Start()
    {
    }
	/// <summary>
	/// Counts workbenches with a non-empty character that are busy and ready. For example, with
	/// three workbenches, two busy with characters and one of them ready, the counter shows "1".
	/// With no ready workbench the badge is hidden.
	/// </summary>
	public void UpdateNotification()
	{
		bool hasActiveWorkbench = false;
        int seconds = 0;
        float progress = 0;
        for (int i = 0; i < GameData.currentGameData.Workbenches.Count; i++)
        {
            if (GameData.currentGameData.Workbenches[i].CurrentCharacter != string.Empty &&
                                                            GameData.currentGameData.Workbenches[i].IsBusy)
            {
                hasActiveWorkbench = true;

                if (progress != 0)
                {
                    progress = GameData.currentGameData.Workbenches[i].CurrentProgress;
                }

				if (GameData.currentGameData.Workbenches[i].IsReady())
				{
					seconds += 1;
				}
            }
        }

        if (seconds > 0)
        {
            _counter.gameObject.SetActive(true);
            _counter.text = seconds.ToString();
			_parent.SetActive (true);

        }
		else if (hasActiveWorkbench)
		{
			_parent.SetActive(false);
		}
		else
		{
			_parent.SetActive(false);
		}
    }
}
