/*
 * Holds a bike's body, aura, tire and wheel choices, which default to the A parts and no aura. It
 * can randomize them, or read and write them as four 32-bit integers.
 */
using System;
using System.IO;

[System.Serializable]
public class BikeConfig {
	public BikeBodyType BodyType = BikeBodyType.BodyA;
	public BikeTireType TireType = BikeTireType.TireA;
	public BikeWheelType WheelType = BikeWheelType.WheelA;
	public BikeAuraType AuraType = BikeAuraType.AuraNone;
	
	public void Randomize() {
		BodyType = BikeHelper.RandomBody;
		AuraType = BikeHelper.RandomAura;
		TireType = BikeHelper.RandomTire;
		WheelType = BikeHelper.RandomWheel;
	}
	
	/// <summary>
	/// Reads in the same order Write uses (body, aura, tire, wheel); changing either order breaks
	/// the other.
	/// </summary>
	public void Read(BinaryReader reader) {
		BodyType = (BikeBodyType) reader.ReadInt32();
		AuraType = (BikeAuraType) reader.ReadInt32();
		TireType = (BikeTireType) reader.ReadInt32();
		WheelType = (BikeWheelType) reader.ReadInt32();
	}
	
	public void Write(BinaryWriter writer) {
		writer.Write((int) BodyType);
		writer.Write((int) AuraType);
		writer.Write((int) TireType);
		writer.Write((int) WheelType);
	}
}
