/*
 * Two plain data holders without change notification: a timestamp with a string list created up
 * front, and an id paired with a commodity_record.
 */
using POS.Model.MySQL;
using System;
using System.Collections.Generic;

namespace POS.Model.Models
{
	public class States
	{
		public DateTime time { get; set; }
		public List<string> list = new List<string>();
    }
	public class TmpCommodity
	{
		public string id { get; set; }
		public commodity_record commodity { get; set; }
	}
}
