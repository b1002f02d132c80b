using UnityEngine;

/// <summary>
/// The class is named IfDay even though the file is HideIfEnglish.cs; Unity needs these names to
/// match to attach it as a component.
/// </summary>
public class IfDay : MonoBehaviour
{

}
