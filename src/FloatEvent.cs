/*
 * Serializable UnityEvent carrying a float, so inspector fields can hold float callbacks.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class FloatEvent : UnityEvent<float>
{
}
