// Stand-in for PlistCS: Plist.readPlist hands on to plist-cil and gives back PlistCS's plain types
// (Dictionary<string, object>, List<object>, string, int/long, double, bool, DateTime, byte[]).
using System.Linq;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        public static object readPlist(string path)
        {
            // This also reads text (ASCII) plists through plist-cil, while PlistCS itself reads
            // only XML and binary ones.
            return ToPlain(PropertyListParser.Parse(path));
        }

        static object ToPlain(NSObject value)
        {
            var dict = value as NSDictionary;
            if (dict != null)
            {
                return dict.ToDictionary(p => p.Key, p => ToPlain(p.Value));
            }
            var array = value as NSArray;
            if (array != null)
            {
                return array.Select(ToPlain).ToList();
            }
            var number = value as NSNumber;
            if (number != null)
            {
                if (number.isBoolean())
                {
                    return number.ToBool();
                }
                if (number.isInteger())
                {
                    long l = number.ToLong();
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                }
                return number.ToDouble();
            }
            var date = value as NSDate;
            if (date != null)
            {
                return date.Date;
            }
            var data = value as NSData;
            if (data != null)
            {
                return data.Bytes;
            }
            return value == null ? null : value.ToString();
        }
    }
}
