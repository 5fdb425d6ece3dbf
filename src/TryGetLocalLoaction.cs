/*
 * Starts the device location service when the permission setting asks for it, takes one fix, and
 * turns the coordinates into a readable address through two web requests in a row. Awake reads the
 * permission flag from ThirdParty and, on "1", calls TryGetLoactionOneMoreTime, which starts
 * Input.location and launches the GetLoaction coroutine. GetLoaction waits for the service to run,
 * copies lastData into the fields and into the static m_latitude and m_longitude, stops the
 * service and starts GetLoactionData. GetLoactionData converts the coordinates, then asks for the
 * address, which it stores in the static Loaction and passes to an optional callback.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class TryGetLocalLoaction : MonoBehaviour
{

    /// <summary>
    /// Static, so other code reaches the same service; GetLoaction relies on
    /// TryGetLoactionOneMoreTime having assigned it and called Start first.
    /// </summary>
    public static LocationService locationServer;   //当前设备能否使用定位硬件
    LocationServiceStatus locationServerStatus;           //当前定位硬件状态
    LocationInfo locationInfo;                            //位置信息

    bool isCould;                                        //判断当前是否可用
    float altitude;                                       // 海拔
    float horizontalAccuracy;                             // 水平精度
    float verticalAccuracy;                               // 垂直经度
    float latitude;                                       // 纬度
    float longitude;                                      // 经度
    double timestamp;                                     //时间戳

    /// <summary>
    /// 当前获取的经纬度
    /// </summary>
    public static float m_latitude;
    public static float m_longitude;
    /// <summary>
    /// Filled only after both web requests succeed; otherwise it keeps its previous value.
    /// </summary>
    public static string Loaction = string.Empty;
    /// <summary>
    /// Set true when the user has location turned off or the service never reaches Running; reset
    /// to false once a fix has been read.
    /// </summary>
    public static bool CanNotGetLoction = false;
    /// <summary>
    /// 地图服务地址, used by both requests
    /// </summary>
    public static string MapServiceUrl = "http://api.map.baidu.com/";


    //------------------------------------------------------

    /// <summary>
    /// 程序开始时启动定位服务
    /// </summary>
    void Awake()
    {
        // Any value other than "0" or "1" falls through the switch and, like "0", starts nothing.
        switch (MonoSingleton<ThirdParty>.instance.GetlocationPermission())
        {
            case "0":
                //不需要定位权限
                break;
            case "1":
                //需要定位权限
                TryGetLoactionOneMoreTime();
                break;
        }
    }

    /// <summary>
    /// 获取定位信息
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetLoaction()
    {
        yield return null;

        // On failure the component disables itself, so callers must check CanNotGetLoction rather
        // than wait for a result.
        if (locationServer.isEnabledByUser == false)
        {
            Debug.LogError("位置服务不可用");
            CanNotGetLoction = true;
            enabled = false;
            yield break;
        }

        // maxWait counts one-second waits: while the status stays Initializing the loop yields
        // five times, so a slow start gives up after about five seconds.
        int maxWait = 5;

        //等待初始化成功  最多等待5秒 防止无限等待下去
        while (locationServer.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }
        // Any status other than Running is treated as failure here, whether it is still
        // Initializing after the five waits or has already failed.
        if (locationServer.status != LocationServiceStatus.Running)
        {
            Debug.LogError("服务初始化超时");
            locationServer.Stop();
            CanNotGetLoction = true;
            enabled = false;
            yield break;
        }

        //获取数据
        locationInfo = locationServer.lastData;
        // The service is stopped straight after one reading, so each call takes a single fix;
        // TryGetLoactionOneMoreTime must run again for a new one.
        locationServer.Stop();

        //海拔
        altitude = locationInfo.altitude;
        //水平精度
        horizontalAccuracy = locationInfo.horizontalAccuracy;
        //垂直经度
        verticalAccuracy = locationInfo.verticalAccuracy;
        //纬度
        latitude = locationInfo.latitude;
        //经度
        longitude = locationInfo.longitude;
        //时间戳
        timestamp = locationInfo.timestamp;

        Debug.Log("海拔     :   " + altitude);
        Debug.Log("纬度     :   " + latitude);
        Debug.Log("经度     :   " + longitude);
        Debug.Log("时间戳   :   " + timestamp);
        Debug.Log("水平精度 :   " + horizontalAccuracy);
        Debug.Log("垂直经度 :   " + verticalAccuracy);

        //用于计算距离
        m_latitude = latitude;
        m_longitude = longitude;
        // Invariant culture keeps a dot as the decimal separator, so 31.5 is never written as
        // 31,5, which would add a comma to the query string. Setting enabled to false below does
        // not stop this coroutine, which keeps running.
        StartCoroutine(GetLoactionData(m_latitude.ToString(CultureInfo.InvariantCulture), m_longitude.ToString(CultureInfo.InvariantCulture), null));
        CanNotGetLoction = false;
        enabled = false;
    }


    /// <summary>
    /// 尝试重新去获得位置信息
    /// </summary>
    public void TryGetLoactionOneMoreTime()
    {
        //初始化定位服务（100米精度 移动50米刷新一次）
        locationServer = Input.location;

        isCould = locationServer.isEnabledByUser;
        locationServerStatus = locationServer.status;

        locationServer.Start(100, 50);
        //获取数据
        locationInfo = locationServer.lastData;

        //海拔
        altitude = locationInfo.altitude;
        //水平精度
        horizontalAccuracy = locationInfo.horizontalAccuracy;
        //垂直经度
        verticalAccuracy = locationInfo.verticalAccuracy;
        //纬度
        latitude = locationInfo.latitude;
        //经度
        longitude = locationInfo.longitude;
        //时间戳
        timestamp = locationInfo.timestamp;

        // The method returns as soon as the coroutine starts; all waiting happens inside
        // GetLoaction.
        StartCoroutine(GetLoaction());
    }


    /// <summary>
    /// 请求百度API获得城市
    /// </summary>
    /// <param name="lat"></param>
    /// <param name="lng"></param>
    /// <returns></returns>
    public static IEnumerator GetLoactionData(string lat, string lng, System.Action<string> CallBack = null)
    {

        // Longitude comes first in this query, while the second request below puts latitude first.
        string convertUrl = MapServiceUrl + "geoconv/v1/?coords=" + lng + "," + lat + "&from=1&to=5&ak=YOUR_BAIDU_AK";

        WWW ww = new WWW(convertUrl);
        yield return ww;

        // On a network error the coroutine just ends with nothing logged, and Loaction keeps its
        // old value.
        if (string.IsNullOrEmpty(ww.error))
        {
            //jsonData 转换实例
            LitJson.JsonData locationdata = LitJson.JsonMapper.ToObject(ww.text);

            // A status of "0" means success; any other code is logged below as a failed
            // conversion.
            if (locationdata["status"].ToString().Equals("0"))
            {

                // The converted point's y is sent as latitude and its x as longitude, in the
                // lat,lng order this request takes.
                string addressUrl = MapServiceUrl + "geocoder/v2/?output=json&ak=YOUR_BAIDU_AK&location=" + locationdata["result"][0]["y"].ToJson() + "," + locationdata["result"][0]["x"].ToJson();

                WWW www = new WWW(addressUrl);

                yield return www;


                //jsonData 转换实例
                LitJson.JsonData jsondata = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject(www.text) : null;

                if (jsondata != null)
                {
                    if (jsondata["status"].ToString().Equals("0"))
                    {

                        // The two fields are joined with a comma, so "A" and "B" give "A,B".
                        string address = jsondata["result"]["formatted_address"] + "," + jsondata["result"]["sematic_description"];

                        //网络获取的位置信息  传递回调
                        if (CallBack != null)
                            CallBack.Invoke(address);

                        Loaction = address;
                        //返回
                        yield return address;
                    }
                    else
                    {
                        Debug.Log("获取地址失败");

                    }
                }
            }
            else
            {
                Debug.Log("转换经度纬度失败");


            }

        }
    }

}
