/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace DalriNo {
    public delegate void AfterStopDelegate();
}
