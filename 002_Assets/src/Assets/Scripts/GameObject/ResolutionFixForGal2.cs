/*
 * Resizes the orthographic main camera while the screen height shrinks, as when the on-screen
 * keyboard appears, but only on one device model; everywhere else the component removes itself in
 * Start. Instance finds or creates the single component, and both shutdown hooks clear it. Update
 * scales the camera size by the ratio of current to starting height and offsets it on y. Once the
 * keyboard is hidden and the height is back, it restores the default and stops.
 */
using UnityEngine;

public class ResolutionFixForGal2 : MonoBehaviour
{
    const float cameraSizeDefault = 636;

    static ResolutionFixForGal2 p_instance;
    public static ResolutionFixForGal2 Instance
    {
        get
        {
            if (p_instance == null)
            {
                p_instance = FindObjectOfType(typeof(ResolutionFixForGal2)) as ResolutionFixForGal2;
            }
            if (p_instance == null)
            {
                GameObject new_instance = new GameObject("ResolutionFixForGal2");
                p_instance = new_instance.AddComponent(typeof(ResolutionFixForGal2)) as ResolutionFixForGal2;
            }
            return p_instance;
        }
    }
    public double updateHeight;
    public double startHeight;
    public Transform cameraTransform;
    public Camera cameraMain;

    void Start() 
    {
        cameraTransform = Camera.mainCamera.transform;
        cameraMain      = Camera.mainCamera.camera;
        
        if(SystemInfo.deviceModel == "samsung SHW-M250S")
        {
            this.startHeight = Screen.height;
        }
        else
        {
            //HACK: 스크립트 제거.
            this.enabled = false;
            Destroy(this);
        }
    }
    void OnDestroy()
    {
        // Cleared so Instance does not hand out a destroyed component.
        p_instance = null;
    }
    void OnApplicationQuit()
    {
        p_instance = null;
    }
    void Update() 
    {
        updateHeight = Screen.height;

        // 키보드가 내려가고 해상도가 원래 기준으로 돌아오면(풀스크린 종료시)
        if ( TouchScreenKeyboard.visible == false && updateHeight == this.startHeight )  
        {
            this.cameraMain.orthographicSize		= cameraSizeDefault;
            this.cameraTransform.localPosition	= new Vector3(0, 0, 0);    
            this.enabled = false;
        }
        else
        {
            // For example, with a start height of 800 and a current height of 600, the ratio is
            // 0.75, the size is 477 and the y offset is 159.
            float changeVal =  (float)(updateHeight / startHeight);
            float updateVal = cameraSizeDefault - (cameraSizeDefault * changeVal);
            
            this.cameraMain.orthographicSize		= cameraSizeDefault * changeVal;
            this.cameraTransform.localPosition	= new Vector3(0, updateVal, 0);
        }
    }
}
