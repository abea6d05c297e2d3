/*
 * Declares an empty public class with no fields, methods or behaviour.
 */
namespace Moose
{
    public class Class1
    {
    }
}
