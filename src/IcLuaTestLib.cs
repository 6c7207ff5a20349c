/*
 * Registers a Lua library named "IcLuaTest" with two functions that ask the effect manager to add
 * or remove its test effects; neither pushes a result.
 */
using UnityEngine;
using UniLua;

public static class IcLuaTestLib
{
    public const string LIB_NAME = "IcLuaTest";

    public static int OpenLib(ILuaState lua)
    {
        NameFuncPair[] define_fns = 
        {
            new NameFuncPair("AddEffects", AddEffects),
            new NameFuncPair("RemoveEffects", RemoveEffects),
        };
        // Returning 1 leaves the new library table on the stack for the caller.
        lua.L_NewLib(define_fns);
        return 1;
    }

    public static int AddEffects(ILuaState lua)
    {
        CGameWorld.GetEffectManager().AddEffectsTest();
        return 0;
    }
    public static int RemoveEffects(ILuaState lua)
    {
        CGameWorld.GetEffectManager().RemoveEffectsTest();
        return 0;
    }
}
