/*
 * Gives SerializableDictionary a concrete, serializable string-to-string type with no members of
 * its own.
 */
using System;


[Serializable]
public class StringAndStringDictionary : SerializableDictionary<string, string> {

}
