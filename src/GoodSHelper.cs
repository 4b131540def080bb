/*
 * Filters a JSON list of posted goods down to those whose ids appear in a comma-separated id list.
 * The filtered list goes back to the caller through a ref parameter, and the return value reports
 * whether anything matched.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace Common
{
    public class GoodSHelper
    {


        /// <summary>
        /// On a normal return the ref list holds the full deserialized list when actgoods is empty,
        /// and otherwise only the matching items.
        /// </summary>
        public bool Isup(string posgoods, string actgoods, ref List<PostGoods> postGood)
        {
            bool resut = false;
            try
            {
                
                postGood = JsonConvert.DeserializeObject<List<PostGoods>>(posgoods);
                // An empty id list returns false early, leaving postGood as the unfiltered
                // deserialized list.
                if(string.IsNullOrEmpty(actgoods))
                {
                    return resut;
                }
                var actgoodList = new List<PostGoods>();
                if (!string.IsNullOrEmpty(actgoods)&&postGood!=null&& postGood.Count>0)
                {
                    var goodarry = actgoods.Split(new char[] { ',' });
                    if (goodarry != null && goodarry.Length > 0)
                    {
                        List<string> goodlist = new List<string>(goodarry);
                        foreach (var item in postGood)
                        {
                            // Ids are trimmed but compared case-sensitively. Example: actgoods
                            // "A1, B2" with posted ids A1 and C3 keeps only A1 and returns true.
                            if (goodlist.Exists(d => d.Trim() == item.goods_id))
                            {
                                resut = true;
                                actgoodList.Add(item);
                            }
                        }
                    }
                }
                // If the JSON deserialized to null or nothing matched, this sets an empty list.
                postGood = actgoodList;
            }
            catch (Exception)
            {
                // Every failure, including malformed JSON, is replaced by this generic message,
                // and the original exception is not attached as the inner exception.
                throw new Exception("当前商品信息存在特殊字符,请修改商品名称后重试");
            }
       

            return resut;
        }
    }

    /// <summary>
    /// Shape of each element in the posted goods JSON; the property names are the JSON field names
    /// that Newtonsoft maps onto.
    /// </summary>
    public class PostGoods
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public decimal price { get; set; }
        public decimal quantity { get; set; }
    }
}
