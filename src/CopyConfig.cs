/*
 * Loads a table of copy entries from local XML into a static Schemas.CopyConfig and answers
 * lookups over it, alongside an in-memory list of scores per copy id. loadFromLocal must run
 * before findById, getCopyConfigList or getAll, because they all read _config, which stays null
 * until fromXml assigns it. Score history lives only in the static list; nothing here reads or
 * writes it to disk.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

public class CopyConfig
{
    public CopyConfig()
    {

    }

    /// <summary>
    /// Shared by every static lookup and replaced wholesale on each load.
    /// </summary>
    private static Schemas.CopyConfig _config;
    protected static List<CopyHistoryInfo> copyHistoryInfoList = new List<CopyHistoryInfo>() { };

    static void fromXml(XmlDocument doc)
    {
        // The document is turned back into text and then UTF-8 bytes so XmlSerializer can read it
        // as a stream.
        MemoryStream _stream = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
        XmlSerializer serializer = new XmlSerializer(typeof(Schemas.CopyConfig));
        _config = serializer.Deserialize(_stream) as Schemas.CopyConfig;
    }

    public static void loadFromLocal()
    {
        XmlDocument doc = Config.getLocalXmlDoc("/CopyConfig.xml");
        fromXml(doc);
    }

    public static void loadFromRemote()
    {

    }

    public static Schemas.CopyConfigCopy findById(string id)
    {
        return Array.Find(_config.copy, delegate(Schemas.CopyConfigCopy copy)
        {
            // Ids are compared as text, so an id of 7 matches the string "7"; the result is the
            // first match, or the element type's default when nothing matches.
            return copy.id.ToString() == id;
        });
    }

    static System.Comparison<Schemas.CopyConfigCopy> compareByListNum = new System.Comparison<Schemas.CopyConfigCopy>(
        delegate(Schemas.CopyConfigCopy x, Schemas.CopyConfigCopy y)
        {
            return x.list_num.CompareTo(y.list_num);
        }
    );

    public static List<Schemas.CopyConfigCopy> getCopyConfigList(int groupId)
    {
        List<Schemas.CopyConfigCopy> copyList = new List<Schemas.CopyConfigCopy>(
            Array.FindAll(_config.copy, delegate(Schemas.CopyConfigCopy obj)
            {
                return obj.group_id == groupId;
            })
        );
        // Orders the group's entries by ascending list_num; List.Sort does not keep the original
        // order of entries that share a list_num.
        copyList.Sort(compareByListNum);
        return copyList;
    }

    public static Schemas.CopyConfigCopy[] getAll()
    {
        return _config.copy;
    }

    public static CopyHistoryInfo[] getAllCopyHistoryInfos()
    {
        // The array is new, but its elements are the same objects the list holds, so changing one
        // changes the stored history.
        return copyHistoryInfoList.ToArray();
    }

    public static CopyHistoryInfo findCopyHistoryInfo(string id)
    {
        return copyHistoryInfoList.Find(
            delegate(CopyHistoryInfo obj)
            {
                return obj.id == id;
            }
        );
    }

    public static void updateCopyHistoryInfo(string id, int score)
    {
        // An existing entry has its score overwritten, not compared, so a lower score replaces a
        // higher one; an unknown id is appended, which keeps one entry per id as long as all
        // writes go through here.
        CopyHistoryInfo copyHistoryInfo = findCopyHistoryInfo(id);
        if (copyHistoryInfo != null)
        {
            copyHistoryInfo.score = score;
        }
        else
        {
            CopyHistoryInfo copyHistoryInfo2 = new CopyHistoryInfo();
            copyHistoryInfo2.id = id;
            copyHistoryInfo2.score = score;

            copyHistoryInfoList.Add(copyHistoryInfo2);
        }
    }
}
