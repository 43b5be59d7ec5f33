/*
 * Holds a URL and an Assembly, both set in the constructor and exposed through read-only
 * properties.
 */
using UnityEngine;
using System.Reflection;

public class WWWAssembly {
    private string m_URL;
    private Assembly m_Assembly;

    public WWWAssembly(string url, Assembly assembly)
    {
        m_URL = url;
        m_Assembly = assembly;
    }

    public string URL
    {
        get { return m_URL; }
    }

    public Assembly Assembly
    {
        get { return m_Assembly; }
    }
}
