/*
 * Holds six independent double settings, an activation and a deactivation value each for the
 * Limit, StopLimit and Trelling groups, with no logic or change notification.
 */
using ScriptSolution.Model.Interfaces;
using BelbeNor;

namespace ScriptSolution.Model
{
    public  class ActivationDeactivationModel
    {
        public double  LimitValueActivation {get;set;}
        public double LimitValueDeactivation { get; set; }
        public double StopLimitValueActivation { get; set; }
        public double StopLimitValueDeactivation { get; set; }
        public double TrellingValueActivation { get; set; }
        public double TrellingValueDeactivation { get; set; }
    }
}
