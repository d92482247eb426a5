/*
 * Serializable UnityEvent carrying a bool, so inspector fields can hold bool callbacks.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class BoolEvent : UnityEvent<bool>
{
}
