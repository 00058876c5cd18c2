/*
 * Tree levels from Customer (1) down to Measurement (4); zero has no name.
 */
namespace NorveLor.Structures.Base
{
    public enum TreeNodeType
    {
        Customer = 1,
        Objects = 2,
        SubObjects = 3,
        Measurement = 4,
    }
}
