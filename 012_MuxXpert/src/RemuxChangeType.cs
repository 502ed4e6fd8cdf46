/*
 * What changed since the worker thread's last pass; each handler's DoSomethingWork acts on the
 * flags that concern it.
 */
[System.Flags]
public enum RemuxChangeType
{
    NoChange                = 0x0000,
    ConfigChanged           = 0x0001,
    TsInIfPars              = 0x0002,
    AdaptationChanged       = 0x0004,
    NitActualOutChanged     = 0x0008,
    CompositionChanged      = 0x0010,
    AllocationChange        = 0x0020,
    TsInfoChange            = 0x0040,
    TsInfoRemoveLevelChange = 0x0080
}
