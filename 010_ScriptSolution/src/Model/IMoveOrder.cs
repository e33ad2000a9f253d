namespace ScriptSolution.Model
{
    /// <summary>
    /// Settings of moving a robot's orders (ManagmentOrders).
    /// </summary>
    public interface IMoveOrder
    {
    }
}
