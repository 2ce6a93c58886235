using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes list entries from a disabled template child, reusing hidden entries before making new ones,
/// so entries show in the order they were created.
/// </summary>
public class TemplateRecycler : MonoBehaviour
{
    public GameObject template;

    private List<GameObject> entries = new List<GameObject>();
    private int usedCount;

    public void Clear()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].SetActive(false);
        }
        usedCount = 0;
    }

    public T CreateEntry<T>() where T : Component
    {
        if (usedCount == entries.Count)
        {
            entries.Add(Instantiate(template, template.transform.parent));
        }
        var entry = entries[usedCount++];
        entry.SetActive(true);
        return entry.GetComponent<T>();
    }
}
