/*
 * Reverse-geocodes a longitude/latitude pair through the Amap web API and returns only the city
 * name. Both public overloads build the same regeo GET URL with the class key and pass it to
 * GetLocationByURL. That method downloads the JSON body, deserializes it into the MapRoot class
 * tree declared below and reads regeocode.addressComponent.city. A failure in the request or in
 * parsing comes back as an empty string rather than an exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    public class AmapUtil
    {
        /// <summary>
        /// Sent as the key query parameter on every request; both overloads read this one constant.
        /// </summary>
        private const string key = "YOUR_AMAP_KEY";

        /// <summary>
        /// 高德坐标逆解析
        /// </summary>
        /// <param name="LngLatStr">经度在前   例如： 113.324520,23.099994</param>
        /// <returns></returns>
        public static string GetLocationByLngLat(string LngLatStr, int timeout = 10000)
        {
            // The string is inserted unchanged, so it must already read longitude, comma,
            // latitude, e.g. "113.324520,23.099994".
            return GetLocationByURL($"http://restapi.amap.com/v3/geocode/regeo?key={key}&location={LngLatStr}", timeout);
        }

        /// <summary>
        /// 高德坐标逆解析
        /// </summary>
        /// <param name="lng">经度</param>
        /// <param name="lat">纬度</param>
        /// <returns></returns>
        public static string GetLocationByLngLat(double lng, double lat, int timeout = 10000)
        {
            // Doubles are formatted with the invariant culture, so the decimal separator is always a
            // point whatever the current culture.
            return GetLocationByURL($"http://restapi.amap.com/v3/geocode/regeo?key={key}&location={lng.ToString(CultureInfo.InvariantCulture)},{lat.ToString(CultureInfo.InvariantCulture)}", timeout);
        }


        /// <summary>
        /// 通过URL发送HTTP-GET请求
        /// </summary>
        /// <returns></returns>
        private static string GetLocationByURL(string url, int timeout = 10000)
        {
            // Starts empty so that the value returned after a caught exception is an empty string.
            string sHTML = "";
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.ContentType = "multipart/form-data";
                request.Accept = "*/*";
                request.UserAgent = "";
                request.Timeout = timeout;
                request.Method = "GET";
                request.KeepAlive = true;

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    sHTML = sr.ReadToEnd();
                }
                // A response with no regeocode object throws a NullReferenceException here, which
                // the catch turns into an empty string. A regeocode with no addressComponent
                // instead returns null through the null-conditional operator.
                return JsonConvert.DeserializeObject<MapRoot>(sHTML).regeocode.addressComponent?.city;

            }
            catch (Exception)
            {
                sHTML = "";
            }
            return sHTML;
        }
    }
    /// <summary>
    /// StreetNumber through MapRoot mirror the JSON fields of the regeo response, and Json.NET
    /// matches them by property name. Only the regeocode.addressComponent.city path is read by this
    /// class.
    /// </summary>
    public class StreetNumber
    {
        public string number { get; set; }
        public string location { get; set; }
        public string direction { get; set; }
        public string distance { get; set; }
        public string street { get; set; }
    }

    public class Building
    {
        public List<string> name { get; set; }
        public List<string> type { get; set; }
    }

    public class Neighborhood
    {
        public string name { get; set; }
        public string type { get; set; }
    }

    public class AddressComponent
    {
        public string city { get; set; }
        public string province { get; set; }
        public string adcode { get; set; }
        public string district { get; set; }
        public string towncode { get; set; }
        public StreetNumber streetNumber { get; set; }
        public string country { get; set; }
        public string township { get; set; }
        /// <summary>
        /// Each business area is held as a list of strings. A JSON shape that cannot be read into
        /// this type makes DeserializeObject throw, and the lookup then yields an empty string.
        /// </summary>
        public List<List<string>> businessAreas { get; set; }
        public Building building { get; set; }
        public Neighborhood neighborhood { get; set; }
        public string citycode { get; set; }
    }

    public class Regeocode
    {
        public AddressComponent addressComponent { get; set; }
        public string formatted_address { get; set; }
    }

    /// <summary>
    /// Root of the response; the city is read whatever status, info or infocode hold.
    /// </summary>
    public class MapRoot
    {
        public string status { get; set; }
        public Regeocode regeocode { get; set; }
        public string info { get; set; }
        public string infocode { get; set; }
    }

}
