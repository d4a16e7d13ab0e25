namespace JalviVan.Application.Care;

// String keys of the power settings Care manages, named once rather than
// repeated as literals.
public static class CarePowerAxes
{
    /// <summary>
    /// Keys shared by power reads and writes must match exactly, since they index the axis
    /// dictionary.
    /// </summary>
    public const string Plan = "power_plan";

    public const string CoreParking = "core_parking";
    public const string CoreParkingClass1 = "core_parking_class1";
}
