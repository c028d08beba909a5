// Stand-in for Unity's Android Java bridge (AndroidJavaObject / AndroidJavaClass).
// Objects only record what they stand for; Settings.Secure.getString(resolver, "android_id") answers the device id.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName) { return Result<T>(className + "." + fieldName); }

        public T Call<T>(string methodName, params object[] args) { return Result<T>(className + "." + methodName + "()"); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.provider.Settings$Secure" && methodName == "getString"
                && args.Length == 2 && (args[1] as string) == "android_id")
                return (T)(object)SystemInfo.deviceUniqueIdentifier;
            return Result<T>(className + "." + methodName + "()");
        }

        // Object results stand for the Java object reached; other results are the type's default.
        static T Result<T>(string description)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return (T)(object)new AndroidJavaObject(description);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
