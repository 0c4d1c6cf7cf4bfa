using UnityEngine;

/// <summary>
/// Inspector hint: draws an array with extra controls.
/// </summary>
public class ArrayEx : PropertyAttribute
{
}

/// <summary>
/// Inspector hint: hides the field unless the named bool field has the other value.
/// </summary>
public class ConditionHideBool : PropertyAttribute
{
    public ConditionHideBool(string conditionField, bool hideWhen)
    {
    }
}
