/*
 * Shows a screenshot of the scene taken while the popup is hidden, keeps it as JPEG bytes and as a
 * file, and offers save and share buttons. Start does the capture in order: it hides the popup and
 * pushes the canvas away, waits for the frame to finish rendering, and reads the pixels. It then
 * restores the popup and canvas and displays the image. Sharing uses the file path and saving uses
 * the bytes, so both do nothing until Start has finished. Plugin result events are subscribed only
 * on Android and iOS, and only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PhotoPopUp : BasePopUp
{
    public RawImage pic;
    public GameObject logoPrefab;

    private byte[] m_bytes;
    private string m_tempPath;
    private Rect m_rect;
    private GameObject m_camereZone;

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        Messenger.DispatchEvent("event_popup");
        // Defaults to the whole screen; the rect is only narrowed when a camera zone is active.
        m_rect = new Rect(0, 0, Screen.width, Screen.height);//Capture rect
        m_camereZone = null;//find camera zone
        if(m_camereZone && m_camereZone.activeSelf)//current camera zone is not null
        {
            Vector3 vLB = m_camereZone.transform.GetChild(0).position;
            Vector3 vRT = m_camereZone.transform.GetChild(1).position;
            vLB = Camera.main.WorldToScreenPoint(vLB);
            vRT = Camera.main.WorldToScreenPoint(vRT);
            m_rect.x = vLB.x;
            m_rect.y = vRT.y;
            m_rect.width = vRT.x - vLB.x;
            m_rect.height = vLB.y - vRT.y;
        }
        // Matching the image's aspect to the capture rect keeps the screenshot from stretching.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
        // Scale zero keeps the popup itself out of the capture.
        transform.localScale = Vector3.zero;
        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float planeDis =  canvas.planeDistance;
        // Pushing the canvas plane far back takes its UI out of the shot; the old distance is
        // restored after capture.
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        GameObject logo = null;
        if(m_camereZone == null || !m_camereZone.activeSelf)
        {
            logo = Instantiate(logoPrefab);
        }
        // ReadPixels must run after rendering has finished, or it reads an incomplete frame.
        yield return new WaitForEndOfFrame();
        Texture2D texture = Capture();
        if (logo)
            Destroy(logo.gameObject);
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.one;
        canvas.planeDistance = planeDis;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);
        var go  = new GameObject("__temp");
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
		pic.texture = texture;
        yield return new WaitForSeconds(0.1f);
        //save
        m_bytes = texture.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

    void OnEnable()
    {
        // Must stay symmetric with OnDisable so handlers are never added twice.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }
    void OnDisable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }

    void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }

    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
    }

    /// <summary>
    /// Copies the rect from the active render target into the texture's origin; RGB24 drops alpha,
    /// and fractional sizes are truncated.
    /// </summary>
    Texture2D Capture()
    {
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(m_rect, 0, 0, false);
        texture.Apply();
        return texture;
    }


    #region button event

    public void OnClickClose()
    {
        if (enabled == false)
            return;
        // Disabling the component also runs OnDisable, which unsubscribes the plugin events, and
        // makes the share handlers return early, so a second tap does nothing.
        enabled = false;
        Close();
    }

    public void OnClickDown()
    {
        // Nothing to save until the capture has been encoded.
        if (m_bytes == null)
            return;
        // On denial only iOS shows the failure alert; other platforms stay silent.
        PluginManager.Instance.OnPermissionAction = (value) =>
        {
            if (value) //SaveImage
            {
                PluginManager.Instance.sharePlugin.SaveImage("Glitter_Photo_Booth_Day", m_bytes, m_bytes.Length);
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)//Error Func
            { 
                this.OnImageSaveFailed();
            }
        };
        PluginManager.Instance.RequestPermission();

       
    }

    public void OnClickFB()
    {
        if (enabled == false)
            return;
        // m_tempPath stays null until Start has written the file.
        if (!string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (enabled == false)
            return;
        if (!string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToTwitter("Glitter photo booth selfie fun here to invite you to come!", m_tempPath);
        }
    }

    public void OnClickEmail()
    {
        if (enabled == false)
            return;
        if (!string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToEmail("Glitter Eyeshadow Photo Booth Day", "Come to join us have fun at the photo booth day!", m_tempPath);
        }
    }

    #endregion button event


    private string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // In the editor dataPath ends in "/Assets", six characters, so the file goes into
                // the project folder; each capture overwrites the same file name.
                string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.jpg";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else
            {
                string path = Application.persistentDataPath + "/screenshot.jpg";
                System.IO.File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        // Null tells the share handlers there is nothing to share.
        return null;
    }

    void OnDestroy()
    {
        // The texture from Capture is not freed along with the GameObject, so it is destroyed
        // here.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
