// Stand-in for the maker's module and ad SDK: entering a module is printed; no ad is ever shown.
using UnityEngine;

public class ModuleManager
{
    static ModuleManager s_instance = new ModuleManager();

    public static ModuleManager Instance { get { return s_instance; } }

    public void EnterModule(string moduleName, bool showAd = true)
    {
        EngineHost.Log("module " + moduleName + (showAd ? " (ad asked, none shown)" : ""));
    }
}
