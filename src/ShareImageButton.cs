/*
 * Shares a screenshot with the current score through an Android send intent. ShareImage switches
 * the layout into screenshot mode and freezes time. The ShareScreenshot coroutine then waits for
 * rendering, captures the screen, saves it as a PNG and launches the intent outside the editor.
 * SSEnd restores normal mode afterwards. isProcessing blocks a second share until that finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class ShareImageButton : MonoBehaviour
{
    /// <summary>
    /// Set for the whole coroutine, so repeated taps start only one share.
    /// </summary>
    private bool isProcessing = false;
    public GameObject GGControls = null;
    public GameObject GGCrawlIOText = null;
    public GameObject SwitchButton = null;
    public UIPosOffset MyOffset = null;
    public GameObject SmartObjectArrow = null;
    /// <summary>
    /// Where SSStart found the switch button, put back by SSEnd.
    /// </summary>
    private Vector3 originalSwitchPosition = new Vector3();

    public SmartJoystick MySmartJoyStick = null;

    public Diffusion diffusion;
    string shareText = "My score in #crawlio: ";
    string gameLink = "\nDownload the game at:\nhttp://download.example/crawlio";
    string subject = "crawlio game";

    /// <summary>
    /// Clears joystick input, moves the controls and the switch button 1000 units up out of view,
    /// shows the extra text object and pauses time. The -2058 offset is SSEnd's -58 shifted by
    /// 2000.
    /// </summary>
    public void SSStart()
    {
        CanvasJoystick.DashHeld = false;
        CanvasJoystick.JoystickHeld = false;
        MySmartJoyStick.Init();

        GGControls.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1000);
        GGCrawlIOText.SetActive(true);

        originalSwitchPosition = this.SwitchButton.transform.position;
        this.SwitchButton.transform.position = new Vector3(0, 1000, 0);
        MyOffset.yOffset = -2058;
        MyOffset.Forced();

        Time.timeScale = 0;

        SmartObjectArrow.SetActive(false);
    }

    /// <summary>
    /// Undoes SSStart's layout changes and sets the time scale back to 1.
    /// </summary>
    public void SSEnd()
    {
        CanvasJoystick.DashHeld = false;
        CanvasJoystick.JoystickHeld = false;
        MySmartJoyStick.Init();

        GGControls.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        GGCrawlIOText.SetActive(false);

        this.SwitchButton.transform.position = originalSwitchPosition;
        MyOffset.yOffset = -58;
        MyOffset.Forced();

        Time.timeScale = 1;
    }

    public void ShareImage()
    {
        if(!isProcessing)
        {
            SSStart();
            StartCoroutine(ShareScreenshot());
        }
    }

    private IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // WaitForEndOfFrame still fires with time scale 0; waiting two frames lets the moved
        // layout render before ReadPixels reads a finished frame.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // A failed write or share is logged and the layout is still restored below, so the game
        // is not left frozen.
        try
        {
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels( new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            // Named by local time to the second, in the app's persistent data folder.
            string path = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

            byte[] bytes = tex.EncodeToPNG();
            // The texture is freed once its PNG bytes exist.
            Destroy(tex);
            System.IO.File.WriteAllBytes(path, bytes);
        
            // send the Intent with the screenshot
            if(!Application.isEditor)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                // The intent shares the saved file by a file URI and carries the score in its
                // text.
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + MenuManagerScript.CurrentScore + gameLink);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                intentObject.Call<AndroidJavaObject>("setType", "image/png");
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            
                currentActivity.Call("startActivity", intentObject);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        SSEnd();
        isProcessing = false;
    }

    /// <summary>
    /// Ends share mode the same way the coroutine does.
    /// </summary>
    void OnCompleted()
    {
        SSEnd();
        isProcessing = false;
    }

    void OnCancelled()
    {
        SSEnd();
        isProcessing = false;
    }

    void Awake()
    {
        // Registers this object as the Diffusion component's event receiver.
        diffusion.eventReceiver = this.gameObject;
    }
}
