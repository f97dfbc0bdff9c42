/*
 * Signature for events that report a child control together with its container.
 */
using UnityEngine;

[dfEventCategory("Child Controls")]
public delegate void ChildControlEventHandler(dfControl container, dfControl child);
