/*
 * Converts a BsonArray into a list of BsonDocument, casting each element in order, so any element
 * that is not a document makes AsBsonDocument throw.
 */
using SYSALIN;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using System.Collections.Generic;

namespace RENNOTIA
{
	public class NBsonDoc
	{
		public static List<BsonDocument> ToDocList(BsonArray e)
		{
			
			List<BsonDocument> _v = new List<BsonDocument>();
			for (int i = 0; i < e.Count; i++) {
				_v.Add(e [i].AsBsonDocument);
			}
			return _v;
		}

	}
}
