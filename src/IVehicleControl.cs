/// <summary>
/// Marks a vehicle that something other than the player steers.
/// </summary>
public interface IVehicleControl
{
}
