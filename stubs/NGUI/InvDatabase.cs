// Stand-in for NGUI's inventory example: a database of item kinds. Every enabled database is in
// InvDatabase.list.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    public static readonly List<InvDatabase> list = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>
    /// The item kind of that id16 in the first database that has it, or null.
    /// </summary>
    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase database in list)
        {
            InvBaseItem item = database.items.Find(candidate => candidate.id16 == id);
            if (item != null)
            {
                return item;
            }
        }
        return null;
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
