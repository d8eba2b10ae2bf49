/*
 * Serializable pair of a collider and its collision damage multiplier.
 */
using System;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	[Serializable]
	public class ColliderDamageModifier
	{
		public Collider Collider;
		public float DamageMultiplier = 0.0f;
	}
}
