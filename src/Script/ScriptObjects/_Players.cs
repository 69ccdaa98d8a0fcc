/*
 * Serializable player records, each with a description and a Resources ledger that pairs a
 * GameClass with an amount. Both ledger methods first drop entries whose class is null, then
 * update the first entry with the same sClassCode or append a new one.
 */
using Assets.Script.Logic;
using Assets.Script.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.ScriptObjects
{
    [Serializable]
    public class Players
    {
        public List<Player> lstPlayers;
    }
    [Serializable]
    public class Player
    {
        public string sDesc;
        public Resources cResources;
    }

    [Serializable]
    public class Resources
    {
        public List<ResourceSettings> lstAllocatedResources;

        /// <summary>
        /// With bClear the found amount is replaced, otherwise value is added, so 5 plus 3 gives 8.
        /// A class not yet present starts at value either way.
        /// </summary>
        public void AddResource(GameClass cls, double value, bool bClear = false)
        {
            // Removing null classes first keeps the sClassCode comparisons below from
            // dereferencing null.
            lstAllocatedResources.RemoveAll(x => x.clsResourceClass == null);
            if (lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == cls.sClassCode).Count() > 0)
            {
                lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == cls.sClassCode).FirstOrDefault().dAvaliable =
                    bClear ? value : lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == cls.sClassCode).FirstOrDefault().dAvaliable + value;
            }
            else
            { 
                lstAllocatedResources.Add(
                new ResourceSettings
                {
                    clsResourceClass = cls,
                    dAvaliable = value
                });
            }
        }
        /// <summary>
        /// Behaves like AddResource with bClear set: the first match is overwritten, otherwise a
        /// new entry starts at value.
        /// </summary>
        public void  SetResource(GameClass cls, double value)
        {
            lstAllocatedResources.RemoveAll(x => x.clsResourceClass == null);
            if (lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == cls.sClassCode).Count() > 0)
            {
                lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == cls.sClassCode).FirstOrDefault().dAvaliable = value;
            }
            else
            {
                lstAllocatedResources.Add(
                new ResourceSettings
                {
                    clsResourceClass = cls,
                    dAvaliable = value
                });
            }
        }
    }
    [Serializable]
    public class ResourceSettings
    {
        public GameClass clsResourceClass;
        public double dAvaliable;
    }
}
