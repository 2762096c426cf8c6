/*
 * Loads CSV configuration tables into dictionaries of objects built by reflection. The name-based
 * readers turn a table name into a path under the config folder, fetch its bytes through
 * ResourceMgr, and hand them to the byte-array parser. That parser maps header columns to
 * same-named properties of T and keys each row by its first field or by a caller's key function.
 * The int reader then re-keys the result by parsing each key, and the name-based readers rethrow
 * any failure with the table name in the message. The GetCfg overloads look up entries in the
 * returned dictionaries and yield default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
/// <summary>
/// csv配置工具
/// </summary>
public static class CsvHelper
{
    private const string CFG_DIR = "Configs";

    private const string CFG_SUFFIX = ".csv";
    /// <summary>
    /// 读取int类型的key
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Dictionary<int, T> ReadIntCsv<T>(string name) where T : class, new()
    {
        // If the file is in neither the local patch nor the package, fileContent is null; the
        // decode step inside the try then throws, so the caller gets the wrapped exception naming
        // the table.
        string confPath = GetCfgPath(name);
        byte[] fileContent = ReadFile(confPath);
        Dictionary<int, T> infos = null;
        try
        {
            // An empty file makes the parser return null, which the loop below cannot enumerate,
            // so it also ends in the wrapped exception.
            var dic = ReadStringCsv<T>(fileContent);
            infos = new Dictionary<int, T>();
            foreach (var kvp in dic)
            {
                // Every string key must parse as an int or the whole table fails; "1" and "01"
                // both become 1, so Add throws on the second.
                infos.Add(int.Parse(kvp.Key), kvp.Value);
            }
        }
        catch (Exception ex)
        {
            // Unlike the string-key reader, this message also carries the inner stack trace.
            throw new Exception(string.Format("解析csv配置表{0}出错，{1}{2}", name, ex.Message, ex.StackTrace));
        }
        return infos;
    }
    /// <summary>
    /// 读取string类型的key
    /// </summary>
    /// <param name="name"></param>
    /// <param name="keyGenFunc"></param>
    /// <returns></returns>
    public static Dictionary<string, T> ReadStringCsv<T>(string name, Func<T, string> keyGenFunc = null) where T : class, new()
    {
        string confPath = GetCfgPath(name);
        byte[] fileContent = ReadFile(confPath);
        Dictionary<string, T> infos = null;
        try
        {
            infos = ReadStringCsv<T>(fileContent, keyGenFunc);
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("解析csv配置表{0}出错，{1}", name, ex.Message));
        }
        return infos;
    }

    /// <summary>
    /// 根据类型这个key查询静态数据类型
    /// </summary>
    /// <param name="key"></param>
    /// <param name="infos"></param>
    /// <returns></returns>
    public static T GetCfg<T>(int key, Dictionary<int, T> infos)
    {
        T res = default(T);
        // A missing key leaves res at default, so class configs come back as null rather than
        // throwing.
        infos.TryGetValue(key, out res);
        return res;
    }
    /// <summary>
    /// 根据key查询静态数据类型
    /// </summary>
    public static T GetCfg<T>(string key, Dictionary<string, T> infos)
    {
        T res = default(T);
        // A null or empty key skips the lookup, since Dictionary rejects a null key.
        if (!string.IsNullOrEmpty(key))
        {
            infos.TryGetValue(key, out res);
        }
        return res;
    }
    /// <summary>
    /// 配置表相对路径
    /// </summary>
    /// <returns></returns>
    private static string GetCfgPath(string fileName)
    {
        // For example, "army" becomes "Configs/army.csv"; this relative path is then searched in
        // the local patch and then in the package.
        return string.Format("{0}/{1}{2}", CFG_DIR, fileName, CFG_SUFFIX);
    }
    /// <summary>
    /// 读取文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private static byte[] ReadFile(string filePath)
    {
        try
        {
            // Any exception from the resource layer is swallowed, so a read failure and a missing
            // file both give null.
            var content = ResourceMgr.Instance.ReadBytes(filePath);
            if (content != null)
                return content;
        }
        catch
        {
        }
        return null;
    }
    /// <summary>
    /// 解析string类型csv
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="keyGenFunc"></param>
    /// <returns></returns>
    public static Dictionary<string, T> ReadStringCsv<T>(byte[] bytes, Func<T, string> keyGenFunc = null) where T : class, new()
    {
        string str = Encoding.UTF8.GetString(bytes);
        // An empty file returns null rather than an empty dictionary.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        Dictionary<string, T> infos = new Dictionary<string, T>();
        // Splitting on both CR and LF with empty entries removed handles CRLF and LF files alike
        // and drops blank lines.
        string[] strLines = str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        string[] strProps = null;
        bool isFirstLine = true;
        Type type = typeof(T);
        MethodInfo initMethod = type.GetMethod("Init");
        try
        {
            for (int i = 0; i < strLines.Length; i++)
            {
                string line = strLines[i];
                if (string.IsNullOrEmpty(line)) continue;
                // Lines starting with '#' are skipped anywhere, even before the header, so the
                // first non-comment line is always taken as the header.
                if (line[0] == '#') continue; // 支持#注释
                // Fields are split on every comma with no quote handling, so a value cannot itself
                // contain a comma.
                string[] strValues = line.Split(',');
                if (isFirstLine)
                {
                    //第一行是属性
                    strProps = strValues;
                    isFirstLine = false;
                    continue;
                }
                T t = System.Activator.CreateInstance<T>();
                // A row with more fields than the header throws when strProps[j] is indexed; a
                // shorter row leaves the remaining properties at their defaults.
                for (int j = 0; j < strValues.Length; j++)
                {
                    // Header names are trimmed but values are not; columns with no matching public
                    // property, and properties of types not handled below, are skipped silently.
                    PropertyInfo propInfo = type.GetProperty(strProps[j].Trim());
                    if (null == propInfo)
                    {
                        continue;
                    }
                    Type propType = propInfo.PropertyType;
                    string strV = strValues[j];
                    if (propType == typeof(string))
                        propInfo.SetValue(t, strV, null);
                    else if (propType == typeof(int))
                    {
                        int intV = 0;
                        // Ints fall back to 0 on bad or empty text, whereas the double, float,
                        // bool and enum branches throw and abort the whole table.
                        int.TryParse(strV, out intV);
                        propInfo.SetValue(t, intV, null);
                    }
                    else if (propType == typeof(double))
                        propInfo.SetValue(t, double.Parse(strV), null);
                    else if (propType == typeof(float))
                        propInfo.SetValue(t, float.Parse(strV), null);
                    else if (propType == typeof(bool))
                        propInfo.SetValue(t, bool.Parse(strV), null);
                    else if (propType.IsEnum)
                        propInfo.SetValue(t, Enum.Parse(propType, strV), null);
                }
                if (null != initMethod)
                {
                    // A public Init on T runs after all columns are set; if it returns false the
                    // row is dropped, while a void or true result keeps it.
                    object res = initMethod.Invoke(t, null);
                    if (null != res && res is bool && (bool)res == false)
                    {
                        continue;
                    }
                }
                // The default key is the raw, untrimmed first field; with keyGenFunc the key comes
                // from the finished object instead. A duplicate key makes Add throw.
                string key = strValues[0];
                if (null != keyGenFunc) key = keyGenFunc(t);
                infos.Add(key, t); //目前只支持一个主key，主key就是csv总第一个属性
            }
        }
        catch (Exception ex)
        {
            throw new Exception("解析csv文件出错: " + ex.Message);
        }
        return infos;
    }
}
