/*
 * Keeps a clock in seconds since a fixed start date, taken from an online time service, with
 * device time as a separate value. getTime starts a signed request through a coroutine and
 * computes the device value at once. The online value arrives later through setTimer, which passes
 * it to an external listener. Meanwhile timer counts the seconds since the last sync: frame time
 * adds to it, and the pause and focus handlers add short absences or force a full resync after
 * long ones.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using SimpleJSON;

public class TimeAndDate : MonoBehaviour
{
    private string accessKey = "YOUR_ACCESS_KEY";
    private string secretKey = "YOUR_SECRET_KEY";
    public GameObject externGO;
    public string externFunc;
    public int secsFromStartDate;

    /// <summary>
    /// timer starts at 0 on each resync, so secsFromStartDate + timer gives the current time.
    /// </summary>
    public float timer;
    private float pauseTime;

    public bool onlineTimeOk;
    public int deviceSecsFromStartDate;

    public void Start()
    {
        getTime();
    }
    public void Update()
    {
        timer += Time.deltaTime;
    }

    //Check time if focusing app
    public void OnApplicationPause(bool pause)
    {
        if (pause)
            pauseTime = Time.realtimeSinceStartup;
    }
    public void OnApplicationFocus(bool focus)
    {
        // pauseTime is 0 until a pause and again once its absence is counted, so a focus event
        // without a pause before it, such as the first one after launch, is ignored.
        if (focus && pauseTime > 0)
        {
            float dif = Time.realtimeSinceStartup - pauseTime;
            pauseTime = 0;
            // Absences under 900 seconds are added to timer. Longer ones clear both values and
            // fetch the time again, because the local estimate is no longer relied on.
            if (dif < 15 * 60) //15 min
                timer += dif;
            else //check online time
            {
                secsFromStartDate = 0;
                timer = 0;
                getTime();
            }
        }
    }
    /// <summary>
    /// The online result arrives asynchronously and may never arrive, while deviceSecsFromStartDate
    /// is set before this returns.
    /// </summary>
    public void getTime()
    {
        getTimeEncoded();
        getDeviceTime();
    }

    /// <summary>
    /// Makes at most two attempts, with 5 seconds between them. Each attempt polls every 0.2 s and
    /// stops on an error or after 10 s. For example, an error on the first attempt sets retry to 1
    /// and waits 5 s; a second error sets it to 0 and ends the loop. Any success sets retry to 0
    /// and parses the reply.
    /// </summary>
    public IEnumerator fetchTime(string url)
    {
        int retry = 2;
        while (retry > 0)
        {
            WWW www = new WWW(url);
            float wwwAdStartTime = Time.realtimeSinceStartup;
            float wwwAdTimeoutSec = 10;
            bool wwwTimeout = false;

            while (!www.isDone)
            {
                if (string.IsNullOrEmpty(www.error) && Time.realtimeSinceStartup - wwwAdStartTime <= wwwAdTimeoutSec)
                    yield return new WaitForSeconds(0.2f);
                else
                {
                    // Timeout is only flagged here, on a poll that finds the request unfinished,
                    // so a request that finishes within 10 s never counts as timed out.
                    if (Time.realtimeSinceStartup - wwwAdStartTime > wwwAdTimeoutSec)
                        wwwTimeout = true;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(www.error) || wwwTimeout)
            {
                onlineTimeOk = false;
                if (wwwTimeout)
                    Debug.Log("fetchTime: www Timeout");
                else
                    Debug.Log("fetchTime error: " + www.error);
                retry--;
                if (retry > 0)
                    yield return new WaitForSeconds(5);
                else
                    Debug.Log("Message: Could not connect to server.");
            }
            else
            {
                retry = 0;
                if (www.text == null)
                    Debug.Log("TimeAndDate: www.text = null");
                if (www.text == System.String.Empty)
                    Debug.Log("TimeAndDate: www.text is empty");
                setTimer(www.text);
            }
        }
    }

    public void setTimer(string jsonData)
    {
        JSONNode timeData = JSON.Parse(jsonData);
        // A null node gives empty text. Replies serialised to 10 characters or fewer are treated
        // as invalid and leave onlineTimeOk false.
        string timeDataText = "" + timeData?.ToString();
        if (timeDataText.Length > 10)
        {
            onlineTimeOk = true;
            int year = timeData["locations"][0]["time"]["datetime"]["year"].AsInt;
            int month = timeData["locations"][0]["time"]["datetime"]["month"].AsInt;
            int day = timeData["locations"][0]["time"]["datetime"]["day"].AsInt;
            int hour = timeData["locations"][0]["time"]["datetime"]["hour"].AsInt;
            int minute = timeData["locations"][0]["time"]["datetime"]["minute"].AsInt;
            int second = timeData["locations"][0]["time"]["datetime"]["second"].AsInt;
            System.DateTime timeDate = new System.DateTime(year, month, day, hour, minute, second, System.DateTimeKind.Local);
            System.DateTime startDate = new System.DateTime(2015, 1, 1, 0, 0, 0, System.DateTimeKind.Local);
            // DateTime subtraction ignores Kind, so the result is the wall-clock difference
            // between the parsed fields and the start date.
            System.TimeSpan difference = timeDate - startDate;
            secsFromStartDate = (int)difference.TotalSeconds;
            callExternal();
        }
        else
            onlineTimeOk = false;
    }

    public void getTimeEncoded()
    {
        // The "o" round-trip format gives an ISO 8601 UTC timestamp. The same string is both
        // signed and sent, so the two must match.
        string time = System.DateTime.UtcNow.ToString("o");
        string stringToHash = accessKey + "timeservice" + time;
        // The signature is the Base64 HMAC-SHA1, keyed with secretKey, of accessKey +
        // "timeservice" + timestamp.
        HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(secretKey));
        byte[] hash = hmac.ComputeHash(Encoding.ASCII.GetBytes(stringToHash));
        string signature = System.Convert.ToBase64String(hash);

        // Escaping is needed because the timestamp contains ':' and Base64 can contain '+', '/'
        // and '='.
        time = WWW.EscapeURL(time, Encoding.UTF8);
        signature = WWW.EscapeURL(signature, Encoding.UTF8);

        StartCoroutine(fetchTime("http://api.xmltime.com/timeservice?accesskey=" + accessKey + "&timestamp=" + time + "&signature=" + signature + "&version=2&placeid=norway/oslo"));
    }

    public void callExternal()
    {
        // Passes the second count as the message argument.
        if (externGO != null && externFunc != string.Empty)
            externGO.SendMessage(externFunc, secsFromStartDate);
    }

    public void getDeviceTime()
    {
        System.DateTime now = System.DateTime.UtcNow;
        System.DateTime startDate = new System.DateTime(2015, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        System.TimeSpan difference = now - startDate;
        deviceSecsFromStartDate = (int)difference.TotalSeconds;
    }
}
