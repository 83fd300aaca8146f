// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy) and for the Java side the
// game calls through it: the player activity of com.unity3d.player.UnityPlayer (ads) and the consent plugin, which print.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        AndroidJavaProxy listener;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            // Unlike Unity, no Java runs: a listener passed to unitySetListener is kept, the
            // showvideo and int ad commands are faked, and every other call is only printed.
            if (methodName == "unitySetListener")
                listener = (AndroidJavaProxy)args[0];
            else if (methodName == "unityCallJava" && "showvideo".Equals(args[0]))
            {
                Debug.Log("[Ads] A rewarded video played");
                listener?.Invoke("call", "rewardedvideo");
            }
            else if (methodName == "unityCallJava" && "int".Equals(args[0]))
                Debug.Log("[Ads] An interstitial played");
            else
                Print(methodName, args);
        }

        public override string ToString()
        {
            return className;
        }

        protected void Print(string methodName, object[] args)
        {
            Debug.Log("[Java] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)currentActivity;
            // Any other class or field gives default(T) here, unlike Unity, which reads the Java
            // static field.
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(methodName, args);
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        // A call from Java reaches the subclass's method of that name.
        internal void Invoke(string methodName, params object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
        }
    }
}
