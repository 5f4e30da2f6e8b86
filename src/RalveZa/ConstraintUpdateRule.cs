/*
 * Bit flags for update phases that can combine; for example, OnStart | OnUpdate is 2 + 8 = 10.
 */
using System;

namespace RalveZa
{
[Flags]
public enum ConstraintUpdateRule
{
		OnEnable = 1 << 0,
		OnStart = 1 << 1,
		OnFixedUpdate = 1 << 2,
		OnUpdate = 1 << 3,
		OnLateUpdate = 1 << 4,
		ManagedUpdate = 1 << 5,
}
}
