/*
 * Drives the storage-cabinet screen. Enabling it shows storage2, and at dialog step 7 it plays a
 * dialog. When that dialog finishes, the step advances to 8, the gray covers appear and
 * plane2Sprite is raised. At step 8 only cabinet 2 responds, and during the guide Back is blocked.
 * Each cabinet click stores its index in curPlane and switches to the genius panel.
 */
using UnityEngine;
public class StorageController : MonoBehaviour {

    public GameObject panel_menu;

    public GameObject panel_storage;

    public GameObject panel_genius;

    public GameObject storage2;

    public GameObject grayCover1;
    public GameObject grayCover2;

    public UISprite plane2Sprite;

    public GameObject panel_dialog;
    private DialogController dialogController;

    private void OnEnable()
    {
        storage2.SetActive(true);
        if (PlayerData.Instance.dialogNo == 7)
        {
            if (dialogController == null)
            {
                dialogController = panel_dialog.GetComponent<DialogController>();
            }
            panel_dialog.SetActive(true);
            // Removing the handler before adding it keeps a single subscription when the panel is
            // re-enabled, so each finished dialog advances dialogNo only once.
            dialogController.onFinish -= DialogFinish;
            dialogController.onFinish += DialogFinish;
            dialogController.Play();
        }
    }

    //底层界面在最后即让第三层界面在底层界面的上方
    private void OnDisable()
    {
        // Returns plane2Sprite to depth 3, undoing the raise to 6 done in DialogFinish.
        plane2Sprite.depth = 3;
        if (PlayerData.Instance.dialogNo == 8)
        {   
            grayCover1.SetActive(false);
            grayCover2.SetActive(false);
        }

        if (dialogController != null)
        {
            dialogController.onFinish -= DialogFinish;  
        }
    }

    private void OnDestroy()
    {
        plane2Sprite.depth = 3;
    }

    private void DialogFinish()
    {
        // For example, dialogNo goes from 7 to 8, so the covers turn on and plane2Sprite moves
        // from depth 3 to 6, drawing it above them.
        PlayerData.Instance.dialogNo++;
        if (PlayerData.Instance.dialogNo == 8)
        {
            grayCover1.SetActive(true);
            grayCover2.SetActive(true);
            plane2Sprite.depth = 6;
        }
    }

    //点击天才后进入储药柜子2
    void GoGenius()
    {
        panel_storage.SetActive(false);
        storage2.SetActive(false);
        panel_genius.SetActive(true);
    }

    //手机回退事件  ESC
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    //回退
    public void Back()
    {
        // While guideNo is below 4, steps 7 and 8 keep the player on this screen. Leaving at step
        // 9 advances guideNo by one.
        if (PlayerData.guideNo < 4) {
            if (PlayerData.Instance.dialogNo == 7 || PlayerData.Instance.dialogNo == 8)
            {
                return ;
            }
            else if (PlayerData.Instance.dialogNo == 9)
            {
                PlayerData.guideNo++;
            }
        }
        panel_storage.SetActive(false); 
        storage2.SetActive(false);
        panel_menu.SetActive(true);
    }

    //点击柜子1
    public void Click1()
    {
        // At step 8 this returns without acting, as Click3 to Click6 do, so only Click2 works.
        if (PlayerData.Instance.dialogNo == 8)
        {
            return;
        }

        PlayerData.Instance.curPlane = 0;
        GoGenius();
    }

    //点击柜子2
    public void Click2()
    {
        // curPlane is zero-based, so cabinet 2 stores 1.
        PlayerData.Instance.curPlane = 1;
        GoGenius();
    }

    //点击柜子3
    public void Click3()
    {
        if (PlayerData.Instance.dialogNo == 8)
        {
            return;
        }

        PlayerData.Instance.curPlane = 2;
        GoGenius();
    }

    //点击柜子4
    public void Click4()
    {
        if (PlayerData.Instance.dialogNo == 8)
        {
            return;
        }

        PlayerData.Instance.curPlane = 3;
        GoGenius();
    }

    //点击柜子5
    public void Click5()
    {
        if (PlayerData.Instance.dialogNo == 8)
        {
            return;
        }

        PlayerData.Instance.curPlane = 4;
        GoGenius();
    }

    //点击柜子6
    public void Click6()
    {
        if (PlayerData.Instance.dialogNo == 8)
        {
            return;
        }

        PlayerData.Instance.curPlane = 5;
        GoGenius();
    }
}
