// ShareSDK 替身 (stand-in): not the real plugin. 手机上的 QQ 登录插件（ShareSDK）的替身
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QQ = 24 }
    public enum ResponseState { Success = 1, Fail = 2, Cancel = 3 }

    public class ShareSDK
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        static ShareSDK instance;
        int reqID;

        public EventHandler authHandler;

        public static ShareSDK GetInstance()
        {
            if (instance == null) instance = new ShareSDK();
            return instance;
        }

        /// <summary>这里没有 QQ 登录：通过 authHandler 答复失败</summary>
        public int Authorize(PlatformType platform)
        {
            reqID++;
            var result = new Hashtable();
            result["msg"] = "这里不能使用QQ登录（没有 ShareSDK 插件）。";
            result["stack"] = "";
            // Answers Fail synchronously, before reqID is returned; the real plugin runs a QQ
            // authorization and reports its result later.
            if (authHandler != null) authHandler(reqID, ResponseState.Fail, platform, result);
            return reqID;
        }
    }
}
