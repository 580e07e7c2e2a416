/*
 * ScriptableObject registry that maps viewmodels to indices and stores animation skins. It is
 * loaded once from Resources under the name ViewmodelIndex and cached in a static field. Static
 * helpers find viewmodel collections by enum or index and resolve constant viewmodels through a
 * dictionary built on first use. They add new viewmodels or skins by copying the arrays into a
 * list and back.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class ViewmodelIndex : ScriptableObject
{
    public ViewmodelCollection[] viewmodels;
    [SerializeField] private ViewmodelConstants[] constants;

    [SerializeField] private ViewmodelAnimationSkin[] viewmodelSkins;

    static ViewmodelIndex cachedIndex;

    public static ViewmodelAnimationSkin GetViewmodelSkinAnimation(string skinName)
    {
        var idx = ViewmodelIndex.GetViewmodelIndex;
        if (idx == null || idx.viewmodelSkins == null)
            return null;

        foreach (var skin in idx.viewmodelSkins)
        {
            // Matches by name alone across all viewmodels, so a name used for several viewmodels
            // resolves to whichever skin comes first in the array.
            if (skin != null && skin.animationSkinName == skinName)
                return skin;
        }

        return null;
    }

    public static bool DoesViewmodelAnimationSkinExist(int viewmodelIndex, string name)
    {
        var idx = ViewmodelIndex.GetViewmodelIndex;
        if (idx == null || idx.viewmodelSkins == null || string.IsNullOrEmpty(name))
            return false;

        foreach (var skin in idx.viewmodelSkins)
        {
            if (skin != null && skin.viewmodelIndex == viewmodelIndex && skin.animationSkinName == name)
                return true;
        }
        return false;
    }

    public static ViewmodelIndex GetViewmodelIndex
    {
        get
        {
            // Unity's overloaded null check also triggers a reload if the cached asset was
            // destroyed; if no resource is found, the getter returns null and tries the load again
            // on every call.
            if (cachedIndex == null)
                cachedIndex = Resources.Load<ViewmodelIndex>("ViewmodelIndex");

            return cachedIndex;
        }
    }

    public static int FindIndex(Viewmodel viewmodel)
    {
        foreach (var vm in GetViewmodelIndex.viewmodels)
        {
            if (vm.viewmodelID == viewmodel)
            {
                // Returns the stored viewmodelIndex field, not the array position, so the two must
                // match; AddViewmodel sets them equal.
                return vm.viewmodelIndex;
            }
        }

        Debug.LogError("Could not find " + viewmodel.ToString() + " in the viewmodelindex");
        return -1;
    }

    public static ViewmodelCollection GetViewmodel(int index)
    {
        var idx = ViewmodelIndex.GetViewmodelIndex;
        // The valid range is 0 to Length - 1; anything outside it logs and returns null.
        if (idx.viewmodels.Length <= index || index < 0)
        {
            Debug.LogError("Tried to get index out of scope | " + idx.viewmodels.Length + " ind: " + index);
            return null;
        }

        return idx.viewmodels[index];
    }

    private static Dictionary<Viewmodel, int> exeptionDict = new Dictionary<Viewmodel, int>();

    public static int GetViewmodelConstant(Viewmodel viewmodel)
    {
        // The dictionary is filled from constants only while it is empty, so on the first call.
        // Dictionary.Add throws if two constants share the same Viewmodel key.
        if (exeptionDict == null || exeptionDict.Count <= 0)
        {
            foreach (ViewmodelConstants _constant in GetViewmodelIndex.constants)
            {
                exeptionDict.Add(_constant.constant, _constant.viewmodelIndex);
            }
        }

        // The indexer throws KeyNotFoundException for a viewmodel that has no constant entry.
        return exeptionDict[viewmodel];
    }

    public static void AddViewmodel(ViewmodelCollection viewmodel)
    {
        Debug.Log("Added viewmodel " + viewmodel.name + " to index");
        ViewmodelIndex index = GetViewmodelIndex;

        // Arrays cannot grow, so the array is copied into a list, extended and turned back into a
        // new array.
        List<ViewmodelCollection> temp = index.viewmodels.ToList();
        temp.Add(viewmodel);

        index.viewmodels = temp.ToArray();

        // The new viewmodel's index is its position at the end; for example, adding to an array of
        // 3 gives index 3.
        viewmodel.viewmodelIndex = index.viewmodels.Length - 1;
    }

    public static void AddViewmodelAnimationSkin(ViewmodelAnimationSkin skin)
    {
        if (skin == null)
        {
            Debug.LogError("Cannot add null ViewmodelAnimationSkin");
            return;
        }

        var index = GetViewmodelIndex;
        if (index == null)
        {
            Debug.LogError("Could not find ViewmodelIndex resource");
            return;
        }

        // A skin must belong to an existing viewmodel slot, 0 to viewmodels.Length - 1.
        if (skin.viewmodelIndex < 0 || skin.viewmodelIndex >= index.viewmodels.Length)
        {
            Debug.LogError($"Invalid viewmodelIndex {skin.viewmodelIndex}. Must be between 0 and {index.viewmodels.Length - 1}");
            return;
        }

        if (string.IsNullOrEmpty(skin.animationSkinName))
        {
            Debug.LogWarning("ViewmodelAnimationSkin has no name. Adding anyway...");
        }

        // Duplicates are matched by viewmodel index plus name. The existence check returns false
        // for an empty name, so nameless skins are never rejected here.
        if (DoesViewmodelAnimationSkinExist(skin.viewmodelIndex, skin.animationSkinName))
        {
            Debug.LogError($"ViewmodelAnimationSkin already exists with viewmodelIndex {skin.viewmodelIndex} and name '{skin.animationSkinName}'");
            return;
        }

        if (index.viewmodelSkins == null)
        {
            index.viewmodelSkins = new ViewmodelAnimationSkin[0];
        }

        List<ViewmodelAnimationSkin> temp = index.viewmodelSkins.ToList();
        temp.Add(skin);
        index.viewmodelSkins = temp.ToArray();

        Debug.Log($"Added ViewmodelAnimationSkin '{skin.animationSkinName}' for viewmodel index {skin.viewmodelIndex}");
    }
}
