/*
 * Turns two XML formats into static, in-memory template lists and writes them back. Effect
 * templates come from "skill" elements whose fixed attributes name a prefab and four script names,
 * plus prefixed parameter attributes and an optional events list. Skill templates come from
 * "skill" elements whose child elements are timed atoms carrying prefixed script parameters.
 * Parameter values travel as "TypeName||text". Loading resolves them through Config.findType and
 * Config.stringToObject, and saving rebuilds them from GetType and Config.objectToString, so a
 * saved file can be loaded again. The add, find and remove methods edit the same lists that the
 * save methods write.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// An effect template; each parameter list keeps attribute order, with values already converted
/// from their "type||value" text.
/// </summary>
public class SkillEffectTemplate
{
	/// <summary>
	/// Key used by findEffect, addEffect and removeEffect, compared by exact string equality.
	/// </summary>
	public string name;
	public string prefab_name;
	public string source_mono_name;
	public string effect_mono_name;
	public string trigger_mono_name;
	public string result_mono_name;
	/// <summary>
	/// Keys are the attribute names without their prefix; values are whatever Config.stringToObject
	/// returns for the declared type.
	/// </summary>
	public List<KeyValuePair<string, object>> source_params = new List<KeyValuePair<string, object>>();
	public List<KeyValuePair<string, object>> effect_params = new List<KeyValuePair<string, object>>();
	public List<KeyValuePair<string, object>> trigger_params = new List<KeyValuePair<string, object>>();
	public List<KeyValuePair<string, object>> result_params = new List<KeyValuePair<string, object>>();
	/// <summary>
	/// Timeline events as position and name pairs, written as "pos||name" items joined by commas.
	/// </summary>
	public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
}
	
/// <summary>
/// One timed script call within a skill; loadSkill requires name, start_time and script_name on
/// each atom element.
/// </summary>
public class SkillAtomTemplate
{
	public string name = string.Empty;
	public string script_name = string.Empty;
	public float start_time;
	public List<KeyValuePair<string, object>> script_params = new List<KeyValuePair<string, object>>();
}

/// <summary>
/// id is the key for findSkill and addSkill; atoms keep the order of the child elements they were
/// read from.
/// </summary>
public class SkillTemplate
{
	public string id = string.Empty;
	public List<SkillAtomTemplate> atoms = new List<SkillAtomTemplate>();
}
	
/// <summary>
/// Two independent template stores; each load clears its own list first, so loading replaces rather
/// than merges.
/// </summary>
public class SkillConfig
{
	/// <summary>
	/// loadEffect appends every element without checking names, so duplicate names from a file
	/// remain and name lookups return the first one.
	/// </summary>
	protected static List<SkillEffectTemplate> _templates = new List<SkillEffectTemplate>();
	protected static List<SkillTemplate> _atomTemplates = new List<SkillTemplate>();

	/// <summary>
	/// Loads a filesystem path directly through XmlDocument.Load, bypassing Config.getLocalXmlDoc.
	/// </summary>
	public static void loadEffectsFromDisk(string filename)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filename);
		
		loadEffect(doc);
	}

	public static void loadSkillFromDisk(string filename)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filename);
		
		loadSkill(doc);
	}

	/// <summary>
	/// The string overloads hand the name to Config.getLocalXmlDoc, which resolves it before
	/// parsing.
	/// </summary>
	public static void loadEffect(string filename)
	{
		XmlDocument doc = Config.getLocalXmlDoc(filename);
		loadEffect(doc);
	}

	public static void loadSkill(string filename)
	{
		XmlDocument doc = Config.getLocalXmlDoc(filename);
		loadSkill(doc);
	}

	/// <summary>
	/// Reads only "skill" elements directly under a "root" document element; if any of the six
	/// fixed attributes is missing, GetNamedItem returns null and reading Value throws.
	/// </summary>
	public static void loadEffect(XmlDocument doc)
	{
		_templates.Clear();

		XmlNodeList list = doc.SelectNodes("root/skill");
		foreach (XmlNode node in list)
		{
			SkillEffectTemplate template = new SkillEffectTemplate();
			template.name = node.Attributes.GetNamedItem("name").Value;
			template.prefab_name = node.Attributes.GetNamedItem("prefab_name").Value;
			template.source_mono_name = node.Attributes.GetNamedItem("mono_source_name").Value;
			template.effect_mono_name = node.Attributes.GetNamedItem("mono_effect_name").Value;
			template.trigger_mono_name = node.Attributes.GetNamedItem("mono_trigger_name").Value;
			template.result_mono_name = node.Attributes.GetNamedItem("mono_result_name").Value;

			// Walks every attribute, fixed ones included; names such as mono_source_name do not
			// start with a parameter prefix, and attributes that match no branch are skipped.
			foreach (XmlNode attr in node.Attributes)
			{
				if (attr.Name.StartsWith("source_"))
				{
					// Strips the prefix to get the parameter name, e.g. "source_speed" gives
					// "speed".
					string c_name = attr.Name.Substring("source_".Length, attr.Name.Length - "source_".Length);
					// Values are "TypeName||text"; the first part picks the type and the second is
					// converted to it, so a value lacking "||" throws here.
					string[] c_params = attr.Value.Split(new string[] { "||" }, StringSplitOptions.None);
					// Segments after the second "||" are ignored, so "T||a||b" converts only "a".
					Type type = Config.findType(c_params[0]);
					object obj_val = Config.stringToObject(type, c_params[1]);
					template.source_params.Add(new KeyValuePair<string, object>(c_name, obj_val));
				}
				else if (attr.Name.StartsWith("effect_"))
				{
					// A "source_" attribute never reaches this branch because the prefix checks
					// run in order.
					string c_name = attr.Name.Substring("effect_".Length, attr.Name.Length - "effect_".Length);
					string[] c_params = attr.Value.Split(new string[] { "||" }, StringSplitOptions.None);
					Type type = Config.findType(c_params[0]);
					object obj_val = Config.stringToObject(type, c_params[1]);
					template.effect_params.Add(new KeyValuePair<string, object>(c_name, obj_val));
				}
				else if (attr.Name.StartsWith("trigger_"))
				{
					string c_name = attr.Name.Substring("trigger_".Length, attr.Name.Length - "trigger_".Length);
					string[] c_params = attr.Value.Split(new string[] { "||" }, StringSplitOptions.None);
					Type type = Config.findType(c_params[0]);
					object obj_val = Config.stringToObject(type, c_params[1]);
					template.trigger_params.Add(new KeyValuePair<string, object>(c_name, obj_val));
				}
				else if (attr.Name.StartsWith("result_"))
				{
					string c_name = attr.Name.Substring("result_".Length, attr.Name.Length - "result_".Length);
					string[] c_params = attr.Value.Split(new string[] { "||" }, StringSplitOptions.None);
					Type type = Config.findType(c_params[0]);
					object obj_val = Config.stringToObject(type, c_params[1]);
					template.result_params.Add(new KeyValuePair<string, object>(c_name, obj_val));
				}
				else if (attr.Name == "events")
				{
					// Items are split on commas and each must contain "||"; an empty events
					// attribute yields one empty item, and float.Parse throws on it.
					string[] events = attr.Value.Split(',');
					foreach (string event_item in events)
					{
						string[] event_val = event_item.Split(new string[] { "||" }, StringSplitOptions.None);
						// Positions are parsed culture-free, matching how saveEffects writes them.
						float pos = float.Parse(event_val[0], System.Globalization.CultureInfo.InvariantCulture);
						template.events.Add(new KeyValuePair<float, string>(pos, event_val[1]));
					}
				}
			}

			_templates.Add(template);
		}
	}

	/// <summary>
	/// Rebuilds the skill list; the element name of each child is not checked, although saveSkills
	/// writes "atom".
	/// </summary>
	public static void loadSkill(XmlDocument doc)
	{
		_atomTemplates.Clear();
		
		XmlNodeList list = doc.SelectNodes("root/skill");
		foreach (XmlNode node in list)
		{
			SkillTemplate skill_template = new SkillTemplate();
			skill_template.id = node.Attributes.GetNamedItem("id").Value;

			// Every child node is taken as an atom and must carry name, start_time and script_name
			// attributes.
			foreach (XmlNode atom_node in node.ChildNodes)
			{
				SkillAtomTemplate atom = new SkillAtomTemplate();
				atom.name = atom_node.Attributes.GetNamedItem("name").Value;
				atom.start_time = float.Parse(atom_node.Attributes.GetNamedItem("start_time").Value, System.Globalization.CultureInfo.InvariantCulture);
				atom.script_name = atom_node.Attributes.GetNamedItem("script_name").Value;

				// Only "script_param_" attributes become parameters; name, start_time and
				// script_name fall through.
				foreach (XmlNode attr in atom_node.Attributes)
				{
					if (attr.Name.StartsWith("script_param_"))
					{
						string c_name = attr.Name.Substring("script_param_".Length, attr.Name.Length - "script_param_".Length);
						string[] c_params = attr.Value.Split(new string[] { "||" }, StringSplitOptions.None);
						Type type = Config.findType(c_params[0]);
						object obj_val = Config.stringToObject(type, c_params[1]);
						atom.script_params.Add(new KeyValuePair<string, object>(c_name, obj_val));
					}
				}

				skill_template.atoms.Add(atom);
			}

			_atomTemplates.Add(skill_template);
		}
	}

	/// <summary>
	/// ToArray gives a new array, so reordering it leaves the store alone, but the templates are
	/// shared objects and edits to them show in the store.
	/// </summary>
	public static SkillEffectTemplate[] getAllEffects()
	{
		return _templates.ToArray();
	}

	public static SkillTemplate[] getAllSkills()
	{
		return _atomTemplates.ToArray();
	}

	/// <summary>
	/// Replaces any skill with the same id, so ids stay unique.
	/// </summary>
	public static void addSkill(SkillTemplate template)
	{
		// The replacement is appended, so a replaced skill moves to the end of the list.
		SkillTemplate skill = _atomTemplates.Find(delegate(SkillTemplate obj) {
			return obj.id == template.id;
		});
		if (skill != null)
		{
			_atomTemplates.Remove(skill);
		}

		_atomTemplates.Add(template);
	}

	public static SkillTemplate findSkill(string id)
	{
		return _atomTemplates.Find(delegate(SkillTemplate obj) {
			return obj.id == id;
		});
	}

	/// <summary>
	/// Unlike addSkill, an existing effect with the same name is kept and the new one is ignored.
	/// </summary>
	public static void addEffect(SkillEffectTemplate template)
	{
		// Names are compared exactly, so names that differ only in case count as different
		// effects.
		SkillEffectTemplate skill = _templates.Find(delegate(SkillEffectTemplate obj) {
			return obj.name == template.name;
		});
		if (skill != null)
		{
			return;
		}
		
		_templates.Add(template);
	}

	public static SkillEffectTemplate findEffect(string name)
	{
		return _templates.Find(delegate(SkillEffectTemplate obj) {
			return obj.name == name;
		});
	}

	/// <summary>
	/// Removes only the first match; duplicate names left by loadEffect need repeated calls.
	/// </summary>
	public static void removeEffect(string name)
	{
		SkillEffectTemplate skill = findEffect(name);
		if (skill != null)
		{
			_templates.Remove(skill);
		}
	}

	/// <summary>
	/// Writes one "skill" element per effect with parameter attributes in the same "type||value"
	/// form loadEffect reads, so saved files load back.
	/// </summary>
	public static void saveEffects(string filename)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		XmlDeclaration xmldecl;
		XmlElement root;
		
		xmldecl = doc.CreateXmlDeclaration("1.0","UTF-8","yes");
		// DocumentElement is null on a new document, so InsertBefore with a null reference places
		// the declaration as the only node, ahead of the root appended next.
		root=doc.DocumentElement;
		doc.InsertBefore(xmldecl,root);
		
		XmlNode com_Node=doc.CreateNode(XmlNodeType.Element,"root","");
		doc.AppendChild(com_Node);

		// Effects are written in list order, which is load and add order; unlike saveSkills,
		// nothing is sorted.
		foreach (SkillEffectTemplate template in _templates)
		{
			XmlNode container_Node = doc.CreateNode(XmlNodeType.Element, "skill", "");

			// The six fixed attributes are always written, which loadEffect requires when the file
			// is read back.
			XmlAttribute attril = doc.CreateAttribute("name");
			attril.Value = template.name;
			container_Node.Attributes.Append(attril);

			attril = doc.CreateAttribute("prefab_name");
			attril.Value = template.prefab_name;
			container_Node.Attributes.Append(attril);

			attril = doc.CreateAttribute("mono_source_name");
			attril.Value = template.source_mono_name;
			container_Node.Attributes.Append(attril);

			attril = doc.CreateAttribute("mono_effect_name");
			attril.Value = template.effect_mono_name;
			container_Node.Attributes.Append(attril);

			attril = doc.CreateAttribute("mono_trigger_name");
			attril.Value = template.trigger_mono_name;
			container_Node.Attributes.Append(attril);

			attril = doc.CreateAttribute("mono_result_name");
			attril.Value = template.result_mono_name;
			container_Node.Attributes.Append(attril);

			foreach (KeyValuePair<string, object> pair in template.source_params)
			{
				attril = doc.CreateAttribute("source_" + pair.Key);
				// GetType().ToString() yields the full type name, which Config.findType must
				// resolve on load; a null value would throw here.
				attril.Value = pair.Value.GetType().ToString() + "||" + Config.objectToString(pair.Value);
				container_Node.Attributes.Append(attril);
			}

			foreach (KeyValuePair<string, object> pair in template.effect_params)
			{
				attril = doc.CreateAttribute("effect_" + pair.Key);
				attril.Value = pair.Value.GetType().ToString() + "||" + Config.objectToString(pair.Value);
				container_Node.Attributes.Append(attril);
			}

			foreach (KeyValuePair<string, object> pair in template.trigger_params)
			{
				attril = doc.CreateAttribute("trigger_" + pair.Key);
				attril.Value = pair.Value.GetType().ToString() + "||" + Config.objectToString(pair.Value);
				container_Node.Attributes.Append(attril);
			}

			foreach (KeyValuePair<string, object> pair in template.result_params)
			{
				attril = doc.CreateAttribute("result_" + pair.Key);
				attril.Value = pair.Value.GetType().ToString() + "||" + Config.objectToString(pair.Value);
				container_Node.Attributes.Append(attril);
			}

			// The events attribute is left out when the list is empty, and loadEffect accepts
			// that.
			if (template.events.Count > 0)
			{
				attril = doc.CreateAttribute("events");
				string val = string.Empty;
				foreach (KeyValuePair<float, string> pair in template.events)
				{
					if (string.IsNullOrEmpty(val))
					{
						// For example events at 0.5 and 1 named hit and end give
						// "0.5||hit,1||end".
						val = pair.Key.ToString(System.Globalization.CultureInfo.InvariantCulture) + "||" + pair.Value;
					}
					else
					{
						val = val + "," + pair.Key.ToString(System.Globalization.CultureInfo.InvariantCulture) + "||" + pair.Value;
					}
				}
				attril.Value = val;
				container_Node.Attributes.Append(attril);
			}

			com_Node.AppendChild(container_Node);
		}

		// doc.Save overwrites any existing file at that path.
		doc.Save(filename);
	}

	/// <summary>
	/// Writes the layout loadSkill reads: one "skill" element per template with an id attribute and
	/// one "atom" child per atom.
	/// </summary>
	public static void saveSkills(string filename)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		XmlDeclaration xmldecl;
		XmlElement root;
		
		xmldecl = doc.CreateXmlDeclaration("1.0","UTF-8","yes");
		root=doc.DocumentElement;
		doc.InsertBefore(xmldecl,root);
		
		XmlNode com_Node=doc.CreateNode(XmlNodeType.Element,"root","");
		doc.AppendChild(com_Node);
		
		// Sorts the in-memory list itself by id, so getAllSkills returns the sorted order after a
		// save.
		_atomTemplates.Sort(delegate(SkillTemplate x, SkillTemplate y)
		{
			// string.CompareTo orders ids culture-sensitively, so "a10" sorts before "a9".
			return x.id.CompareTo(y.id);
		});

		foreach (SkillTemplate template in _atomTemplates)
		{
			XmlNode container_Node = doc.CreateNode(XmlNodeType.Element, "skill", "");
			
			XmlAttribute attril = doc.CreateAttribute("id");
			attril.Value = template.id;
			container_Node.Attributes.Append(attril);

			foreach (SkillAtomTemplate atom in template.atoms)
			{
				// Atoms keep their list order and are not sorted by start_time.
				XmlNode atom_Node = doc.CreateNode(XmlNodeType.Element, "atom", "");
				attril = doc.CreateAttribute("name");
				attril.Value = atom.name;
				atom_Node.Attributes.Append(attril);

				attril = doc.CreateAttribute("start_time");
				// start_time is written culture-free, matching the invariant parse in loadSkill.
				attril.Value = atom.start_time.ToString(System.Globalization.CultureInfo.InvariantCulture);
				atom_Node.Attributes.Append(attril);

				attril = doc.CreateAttribute("script_name");
				attril.Value = atom.script_name;
				atom_Node.Attributes.Append(attril);

				foreach (KeyValuePair<string, object> pair in atom.script_params)
				{
					attril = doc.CreateAttribute("script_param_" + pair.Key);
					// Uses the same "type||value" form as the effect parameters; a null value
					// throws here.
					attril.Value = pair.Value.GetType().ToString() + "||" + Config.objectToString(pair.Value);
					atom_Node.Attributes.Append(attril);
				}

				container_Node.AppendChild(atom_Node);
			}

			com_Node.AppendChild(container_Node);
		}
		
		doc.Save(filename);
	}
}
