/*
 * Asks for confirmation through a BackMapAlertPopController popup. When the answer is true, it
 * disables this component and spawns the Loading prefab with MapPage as the next scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class MapButtonController : MonoBehaviour
{

    void Start()
    {
        
    }

    public void OnClickButton()
    {
        Canvas rootCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
        alert.Show((bool value) =>
        {
            // A false answer leaves everything unchanged.
            if (value)
            {
                enabled = false;
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "MapPage";
            }
        });
    }
}
