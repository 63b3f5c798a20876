// Sent by name (ToString) in the accelerateWorkbench analytics event.
public enum WorkbenchAccelerationType
{
    SpeedUp,
    InstaEnd
}
