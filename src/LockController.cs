/*
 * Puts photo positions behind locks that are opened through rewarded ads on Android. OnEnable
 * stores the instance in _ins and calls init, which hides the unlock panel, turns off every
 * PolaroidPicture touch collider except Pos0-col, and turns on every lock object. YesBtnClick asks
 * the native side for an ad with a JSON payload that names this GameObject, the method
 * SuccessAeward and the lock number. SuccessAeward takes a lock number as a string, removes that
 * lock, turns its picture collider back on and, on Android, shows a toast.
 */
using UnityEngine;

public class LockController : MonoBehaviour
{
    //整个解锁面板界面
    public GameObject AllUnlockPanel;

    /// <summary>
    /// Set in OnEnable to the most recently enabled instance; it is null until then.
    /// </summary>
    public static LockController _ins;
    //三把锁游戏物体
    public GameObject[] lockGameObject;

    //解锁按钮被点击
    public void YesBtnClick(int rewardNum)
    {
        JavaShowAd(this.name, "SuccessAeward", rewardNum);
    }//点击三把锁 弹框调用


    //java代码	
    public static void JavaBuyMoney(string id, float price)
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.mpg.gameutils.GameUtils");
            jc.CallStatic("purchase", id, price);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("JavaBuyMoney Exception");
        }
    }

    //解锁成功
    public void SuccessAeward(string msg)
    {
        Debug.Log("showad 解锁成功:" + msg);
        PolaroidPicture[] ps = FindObjectsOfType<PolaroidPicture>();
        // "0" unlocks everything at once; any other value is a single lock number.
        if ("0".Equals(msg))
        {
            AllUnlockPanel.SetActive(false);
            // A lock already opened on its own is inactive, so Find no longer returns it.
            GameObject.Find("lock1")?.SetActive(false);
            GameObject.Find("lock2")?.SetActive(false);
            GameObject.Find("lock3")?.SetActive(false);

            // Cleared so the single-collider search below is skipped, because every collider is
            // already enabled.
            msg = "";
            //所有碰撞激活
            foreach (PolaroidPicture p in ps)
            {
                p.touchCollider.enabled = true;
            }
        }
        else
        {
            // msg must match an active object named lock plus msg, e.g. "2" finds lock2.
            GameObject.Find("lock" + msg).SetActive(false);
        }
        // Turns lock numbers into collider names, e.g. "2" becomes Pos2-col; any other string is
        // compared unchanged.
        if ("1".Equals(msg)) msg = "Pos1-col";
        if ("2".Equals(msg)) msg = "Pos2-col";
        if ("3".Equals(msg)) msg = "Pos3-col";

        if (!msg.Equals(""))
        {
            foreach (PolaroidPicture p in ps)
            {
                // The break means only the first matching picture is enabled.
                if (p.touchCollider.name.Equals(msg))
                {
                    p.touchCollider.enabled = true;
                    break;
                }
            }
        }
        //弹出解锁成功弹框
        msg = "解锁成功";
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ao = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass makeToast = new AndroidJavaClass("android.widget.Toast");
            // Android toasts must be shown from the UI thread, so the call is posted through
            // runOnUiThread.
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                makeToast.CallStatic<AndroidJavaObject>("makeText", ao, msg, makeToast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
        }
    }

    /// <summary>
    /// Builds the JSON by concatenation. For example, name Lock and index 2 give
    /// {"gameObject":"Lock","methodName":"SuccessAeward","parameter":"2"}. Any exception is logged
    /// and swallowed.
    /// </summary>
    public static void JavaShowAd(string name, string methodName, int index = 0)
    {
        AdsSDK ads = new AdsSDK();
        ads.gameObject = name;
        ads.methodName = methodName;
        ads.parameter = index + "";
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.mpg.gameutils.GameUtils");
            jc.CallStatic("showRVAd", "{\"gameObject\":\"" + ads.gameObject +
                                  "\",\"methodName\":\"" + ads.methodName +
                                  "\",\"parameter\":\"" + ads.parameter + "\"}");
            Debug.Log("RewardLog: 广告 " + "{\"gameObject\":\"" + ads.gameObject +
                                  "\",\"methodName\":\"" + ads.methodName +
                                  "\",\"parameter\":\"" + ads.parameter + "\"}");
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("RewardLog: JavaShowAd Exception" + methodName);
        }
    }

    /// <summary>
    /// Overload that calls the native showNonCB with no arguments; failures are only logged.
    /// </summary>
    public static void JavaShowAd()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.mpg.gameutils.GameUtils");
            jc.CallStatic("showNonCB");
            Debug.Log("RewardLog: 强制广告");
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("RewardLog: JavaShowAd Exception");
        }
    }
    /// <summary>
    /// Plain holder for the three string fields that JavaShowAd sends as JSON.
    /// </summary>
    public class AdsSDK
    {
        public string gameObject;
        public string methodName;
        public string parameter;
    }

    //解除锁不可玩
    private void OnEnable()
    {
        _ins = this;
        init();
    }

    public void init()
    {
        AllUnlockPanel.SetActive(false);
        PolaroidPicture[] ps = FindObjectsOfType<PolaroidPicture>();
        for (int i = 0; i < ps.Length; i++)
        {
            // Only the picture at Pos0-col stays touchable until a lock is opened.
            if (!"Pos0-col".Equals(ps[i].touchCollider.name))
            {
                ps[i].touchCollider.enabled = false;
            }
        }

        // Every lock is turned back on, so each enable undoes unlocks made by SuccessAeward.
        foreach (GameObject g in lockGameObject)
            g.SetActive(true);

    }

}
