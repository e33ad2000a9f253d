/*
 * Resets a robot to defaults by building a fresh DefaultParamModel and copying thirteen of its
 * values onto the robot, overwriting whatever the robot held in them.
 */
namespace ScriptSolution.Model
{
    /// <summary>
    /// Gives a new robot the default settings held by DefaultParamModel.
    /// </summary>
    public static class LogicDefaultParam
    {
        public static void SetDefaultParam(BaseRobotModel brm)
        {
            // A new instance is built on each call, so every robot gets the values
            // DefaultParamModel sets at construction.
            var def = new DefaultParamModel();
            brm.IsCollapseService = def.IsCollapseService;
            brm.IsCollapseStops = def.IsCollapseStops;
            brm.IsCollapseRisk = def.IsCollapseRisk;
            brm.IsCollapseTime = def.IsCollapseTime;
            brm.IsNotCalculationScript = def.IsNotCalculationScript;
            brm.TypeLotnost = def.TypeLotnost;
            brm.TypeRobot = def.TypeRobot;
            brm.TypeTorg = def.TypeTorg;
            brm.Tag = def.Tag;
            brm.StopOrdersForRobot = def.StopOrdersForRobot;
            brm.OrderOpenCloseType = def.OrderOpenCloseType;
            brm.RiskRobotModel = def.RiskRobotModel;
            brm.TimeTradeModel = def.TimeTradeModel;
        }
    }
}
