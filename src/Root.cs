/*
 * Static registry of MasterBehaviour instances under one root object. SetRoot stores the root and
 * starts an empty list. AddMaster and RemoveMaster do nothing until a root is set, so masters that
 * register earlier are never tracked.
 */
using System.Collections.Generic;


/// <summary>
/// Used to organise our masterbehaviours in this app
/// </summary>
public class Root
{
    public static object root;

    public static List<MasterBehaviour> MasterBehaviours;

    /// <summary>
    /// Add a masterbehaviour
    /// </summary>
    /// <param name="masterBehaviour"></param>
    public static void AddMaster(MasterBehaviour masterBehaviour)
    {
        // Registration is ignored while no root is set.
        if (root == null)
            return;

        if (MasterBehaviours == null)
            MasterBehaviours = new List<MasterBehaviour>();

        MasterBehaviours.Add(masterBehaviour);
    }

    internal static void RemoveMaster(MasterBehaviour masterBehaviour)
    {
        if (root == null)
            return;

        if (MasterBehaviours == null)
            MasterBehaviours = new List<MasterBehaviour>();

        MasterBehaviours.Remove(masterBehaviour);
    }

    internal static void SetRoot(object rootBehaviour)
    {
        // Replacing the list drops every master registered under an earlier root.
        MasterBehaviours = new List<MasterBehaviour>();
        root = rootBehaviour;
    }
}
