/*
 * Plain data classes for a JSON payload read with Newtonsoft.Json: AddsRoot carries a status code,
 * an address string and a Content, which nests an Address_detail of address parts and a Point
 * whose x and y coordinates are kept as strings.
 */
using Newtonsoft.Json;
using Common;
using Newtonsoft.Json.Linq;

namespace Common
{
    public class Address_detail
    {
        public string province { get; set; }
        public string city { get; set; }
        public string district { get; set; }
        public string street_number { get; set; }
        public string adcode { get; set; }
        public string street { get; set; }
        public int city_code { get; set; }
    }
    public class Point
    {
        public string y { get; set; }
        public string x { get; set; }
    }

    public class Content
    {
        public Address_detail address_detail { get; set; }
        public Point point { get; set; }
        public string address { get; set; }

    }
    public class AddsRoot
    {
        public string address { get; set; }
        public Content content { get; set; }
        public int status { get; set; }
    }
}
