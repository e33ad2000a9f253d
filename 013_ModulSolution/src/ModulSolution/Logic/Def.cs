/*
 * Holds one current EnumPlans value, written by SetDef and read back unchanged by GetDef.
 */
using System.Windows;
using BelbeNor;

namespace ModulSolution.Logic
{
    public class Def
    {
        EnumPlans _curTarif;

        public void SetDef(EnumPlans def)
        {
            _curTarif = def;
        }

        public EnumPlans GetDef()
        {
            return _curTarif;
        }



    }
}
