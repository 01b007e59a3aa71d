/*
 * tableResp holds status fields, and its data is a list of string-to-string dictionaries. Every
 * value, numbers included, arrives as a string, and keys can be checked only at run time.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class tableResp
    {
        public string code { get; set; }
        public List<Dictionary<string, string>> data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }
}
