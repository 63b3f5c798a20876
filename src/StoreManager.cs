/*
 * Keeps one store canvas alive across scenes and raises it above other menus while a store is
 * open. Showing either store increments the shared MenusController.FRONT_INDEX and uses it as the
 * canvas sorting order. OnStoreClosed, which StorePopup.Hide calls, lowers that order again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour
{
    [SerializeField] private CustomStoreComponent _storeCustom;
    [SerializeField] private StorePopup           _storePopup;

    private Canvas _canvas;

    private bool _displayed;

    private static StoreManager _instance;
    public static StoreManager Instance { get { return _instance; } }

    private void Awake()
    {
        // A later copy hides the existing instance's stores and destroys itself, so the first one
        // stays the singleton.
        if (_instance != null)
        {
            _instance.HideStores();
            Destroy(gameObject);
            return;
        }
        
        _canvas                = gameObject.GetComponent<Canvas>();
        _canvas.sortingOrder   = 1;
        _instance              = this;
        _storeCustom.Hide();
        _storePopup.Hide();
        DontDestroyOnLoad(gameObject);
    }

    public void ShowCustomStore(CustomStoreComponent.StoreType pType, int pAmountRequired = 0, Action<bool> pResult = null)
    {
        _storeCustom.Show(pType,pAmountRequired,pResult);
        _storeCustom.transform.SetAsLastSibling();
        
        
        _displayed = true;
        
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
    }
    
    public void ShowStoreScreen(Action pOnStoreClosed, StorePopup.StoryType pStoryType = StorePopup.StoryType.Server)
    {
        _displayed             = true;
        
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        
        _storePopup.Show(pOnStoreClosed, pStoryType);
        _storePopup.transform.SetAsLastSibling();
    }

    public void OnStoreClosed()
    {
        // Decrements only if a store was marked shown, so a repeated close does not lower the
        // index twice; e.g. index 3 becomes 4 on show and 3 again on close.
        if (_displayed)
        {
            MenusController.FRONT_INDEX--;
        }
        _displayed             = false;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
    }

    public void HideStores()
    {
        _storeCustom.Hide();
        _storePopup.Hide();
    }
}
