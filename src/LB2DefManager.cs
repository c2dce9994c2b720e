/*
 * Tells the generic definition manager where to load definitions from. It maps each of five
 * definition types to a JSON file name and searches for those files with a TextAssetStreamFinder
 * rooted at "Defs". Both getters build a new collection on every access.
 */
using System;
using System.Collections.Generic;
using Telsatix.GameLibrary;
using Telsatix.GameLibrary.Models.Defs;
using Telsatix.GameLibrary.StreamFinders;
using UnityEngine;


public class LB2DefManager : DefManager<LB2DefManager>
{
	public override Dictionary<Type, string> defsTable{
		get {
			var table = new Dictionary<Type, string>();
			table.Add(typeof(Models.Defs.BodyDef), "Bodies.json");
			table.Add(typeof(Models.Defs.TireDef), "Tires.json");
			table.Add(typeof(Models.Defs.WheelDef), "Wheels.json");
			table.Add(typeof(Models.Defs.AbilityDef), "Abilities.json");
			table.Add(typeof(Models.Defs.AuraDef), "Auras.json");

			return table;
		}
	}

	public override List<IStreamFinder> streamFinders{
		get {
			var streamFinders = new List<IStreamFinder>();
			streamFinders.Add(new TextAssetStreamFinder("Defs"));
			return streamFinders;
		}
	}


}
