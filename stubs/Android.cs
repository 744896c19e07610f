// Stand-in for the Android side: the game's activity with its billing, ad and gift-code SDK.
// Each call is printed, then answered as the SDK would, through the Pay object: the billing answers unpaid,
// the ad plays to its end, there is no code server and no paid order waiting to be delivered.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + methodName + "(" + string.Join(", ", args) + ")");
            GameObject pay = GameObject.Find("Pay");
            if (methodName == "pay") pay.SendMessage("PayFaild");
            else if (methodName == "ShowVideoAd") pay.SendMessage("ViewAdSuccess");
            else if (methodName == "exchange") pay.SendMessage("ExchangeFaild", "2");
            else if (methodName == "OnExit") Application.Quit();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }
    }
}
