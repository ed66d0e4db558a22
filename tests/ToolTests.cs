/*
 * Each test builds the objects it needs or boots the game, advances the simulated clock with
 * Host.step or Host.run, then reads back positions, colours, drawn shapes, panel states or files.
 * fight() boots, sets player 1's career, opens stage select and confirms with Return, then returns
 * the player's controller for the combat tests. camera() and child() build the small hierarchies
 * the behaviours look for. Static settings a test changes, such as the thread culture,
 * Host.dataPath, the brush size or Time.timeScale, are set back before that test ends.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The touch pad (J43), the map and data tools (J44-J46), the small behaviours (J48-J52) and the code that
/// nothing in the game reaches, each from its own start (J2, J36, J47).
/// </summary>
public class ToolTests : GameTest {
	// A stage of copy 1 with player 1 of the given career, entered from stage select.
	PlayerControl fight(int vocation) {
		// Six seconds after Return is enough here for the stage to load and spawn the player,
		// whose controller is then returned.
		Scenes.boot();
		Host.run(2f);
		Game.player.setVocation(vocation);
		Game.initPlayer();
		Application.LoadLevel("SelectCopyScene");
		Host.run(0.5f);
		press(KeyCode.Return);
		Host.run(6f);
		return Game.playerObject.GetComponent<PlayerControl>();
	}

	// A camera under its parent at the origin, as the fighting scenes hold it (the view is 15 by 10 units).
	static GameObject camera() {
		// Behaviours reach the camera's parent through Camera.main.transform.parent, so the camera
		// is built as a child and the parent is returned for callers to attach behaviours to.
		GameObject parent = new GameObject("CameraObject");
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.parent = parent.transform;
		cam.AddComponent<Camera>();
		return parent;
	}

	static GameObject child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void touchPadShowsSkillIconsGreysWhatMpCannotPayAndAttacks() {
		PlayerControl cntl = fight(1);
		Transform pad = GameObject.Find("MobileModePanel/Pad").transform;
		// 12 mp pays for the first two skills only, so their icons stay white and the last two
		// turn grey; B's skill then costs 10, leaving 2.
		cntl.mp = 12;
		Host.step();
		EasyButton[] buttons = pad.GetComponentsInChildren<EasyButton>();
		Assert.Equal(new[] { "1000101", "1000102", "1000103", "1000104" }, buttons.Take(4).Select(b => b.NormalTexture.name));
		Assert.Equal(new[] { Color.white, Color.white, Color.gray, Color.gray }, buttons.Take(4).Select(b => b.buttonNormalColor));

		Host.setStick(new Vector2(0.6f, -0.4f));
		Assert.Equal(0.6f, EasyJoyStickController.joyPositionX);
		Host.setStick(Vector2.zero);
		Assert.Equal(0f, EasyJoyStickController.joyPositionY);

		Host.pressButton(pad.Find("B").gameObject, true);
		Assert.Equal(("10101", 2), (cntl.GetComponent<SkillSequenceAction>().skill_id, cntl.mp));
		Host.run(2f);
		// A touched every 0.4 s hits the first wave as it comes into reach.
		MonsterControl[] monsters = GameObject.FindGameObjectsWithTag("Monster").Select(m => m.GetComponent<MonsterControl>()).ToArray();
		// Twelve steps to each 0.4 s press makes a step 1/30 s, so the 600-step cap allows 20 s
		// for some monster to lose hp.
		for (int i = 0; i < 600 && monsters.All(m => m.hp == m.maxhp); i++) {
			Host.pressButton(pad.Find("A").gameObject, i % 12 == 0);
			Host.step();
		}
		Assert.Contains(monsters, m => m.hp < m.maxhp);
		cntl.angry = 100;
		Host.pressButton(pad.Find("R2").gameObject, true);
		Assert.True(cntl.isInAngry);
	}

	[Fact]
	public void obstacleGridBrushesPicksAndDrawsInTheEditor() {
		ScrollRpgToolBehaviour tool = new GameObject("Tile").AddComponent<ScrollRpgToolBehaviour>();
		tool.grid.row = 4;
		tool.grid.col = 10;
		// The tile array holds 5 by 11 entries for a grid of 4 rows and 10 columns.
		tool.tiles = new byte[5, 11];
		// 2.576 over 10 columns gives a cell side of 0.2576; the grid is centred on the origin, so
		// column 0 starts at x -1.288 and row 0 at z -0.5152.
		Assert.Equal(2.576f, tool.getTotalWidth(), 4);
		// A brush size of 2 marks the 3 by 3 block from (1,4) to (3,6), while the default size
		// clears only the centre cell, leaving eight obstacles and the see-through mark on (2,5).
		tool.setObstacle(2, 5, true, 2);
		tool.setSemiTrans(2, 5, true);
		tool.setObstacle(2, 5, false);
		tool.setObstacle(0, 0, true);
		tool.setSemiTrans(0, 0, true);
		Assert.True(tool.isObstalce(1, 4) && tool.isObstalce(3, 6) && !tool.isObstalce(0, 5) && !tool.isObstalce(2, 7));
		Assert.True(tool.isSemiTrans(2, 5) && !tool.isObstalce(2, 5));

		// Cell (2,5) is at (0.1288, 0.1288); near the left edge pick finds a cell where walking is refused.
		int row, col;
		Assert.True(tool.pick(new Vector3(-1f, 0, 0), out row, out col) && col == 1);
		Assert.False(tool.worldPositionToRowCol(new Vector3(-1f, 0, 0), out row, out col));
		Assert.True(tool.worldPositionToRowCol(new Vector3(0.13f, 0, 0.13f), out row, out col) && (row, col) == (2, 5));
		// (0.13, 0.13) is cell (2,5), which is only see-through, so moving there is allowed;
		// (-0.13, -0.13) gives 1.158 / 0.2576 = 4.49, column 4, and 0.3852 / 0.2576 = 1.49, row 1,
		// the obstacle (1,4), so it is refused.
		Assert.True(InputPad.canMoveTo(new Vector3(0.13f, 0, 0.13f)));
		Assert.False(InputPad.canMoveTo(new Vector3(-0.13f, 0, -0.13f)));

		Host.step();
		Assert.Empty(Host.glShapes);
		Host.editMode = true;
		ScrollRpgToolUtil.brushSize = 2;
		ScrollRpgToolUtil.screenPosition = new Vector3(0.13f, 0, 0.13f);
		Host.step();
		// The static brush size goes back to 1 after the drawn frame so it does not carry into
		// later code.
		ScrollRpgToolUtil.brushSize = 1;
		var shapes = Host.glShapes;
		// A 4 by 10 grid has 5 + 11 = 16 lines at two vertices each, which makes 32.
		Assert.Equal((GL.LINES, Color.blue, 32), (shapes[0].mode, shapes[0].color, shapes[0].vertices.Length));
		// Red for an obstacle, green for see-through, blue for both.
		Color[] kinds = { new Color(1, 0, 0, 0.5f), new Color(0, 1, 0, 0.5f), new Color(0, 0, 1, 0.5f) };
		// Eight red cells remain around (2,5), which is green, and (0,0) is blue.
		Assert.Equal(new[] { 8, 1, 1 }, kinds.Select(k => shapes.Count(s => s.color == k)));
		// The brush covers rows 1 to 3 and cols 4 to 6.
		var brush = shapes.Last();
		Assert.Equal(Color.yellow, brush.color);
		// Column 4's left edge is -1.288 + 4 * 0.2576 = -0.2576 and column 6's right edge is
		// -1.288 + 7 * 0.2576 = 0.5152; rows 1 to 3 give the same numbers in z.
		Assert.True(brush.vertices[0] == new Vector3(-0.2576f, 0, -0.2576f) && brush.vertices[2] == new Vector3(0.5152f, 0, 0.5152f));
	}

	[Fact]
	public void mapLayersLayOutTheirCells() {
		GameObject layer = new GameObject("layer");
		for (int i = 0; i < 5; i++) child(layer, "cell" + i).transform.localScale = Vector3.zero;
		MapToolBehaviour map = layer.AddComponent<MapToolBehaviour>();
		map.column_count = 2;
		map.cell_width = 2;
		map.cell_height = 1;
		map.repositionNow = true;
		// Child i goes to column i % 2 and row i / 2, at x = -1 + 2 * column and y = 0.5 - row.
		// Child 4 therefore lands at (-1, -1.5), and its zero scale becomes one.
		Host.step();
		Assert.True(layer.transform.GetChild(0).localPosition == new Vector3(-1, 0.5f, 0));
		Assert.True(layer.transform.GetChild(3).localPosition == new Vector3(1, -0.5f, 0));
		Assert.True(layer.transform.GetChild(4).localPosition == new Vector3(-1, -1.5f, 0));
		Assert.True(layer.transform.GetChild(4).localScale == Vector3.one);
		layer.transform.GetChild(0).localPosition = Vector3.zero;
		// A moved cell stays put on the next frame, so the layout ran only once; lockNow puts it
		// back.
		Host.step();
		Assert.True(layer.transform.GetChild(0).localPosition == Vector3.zero);
		map.lockNow = true;
		Host.step();
		Assert.True(layer.transform.GetChild(0).localPosition == new Vector3(-1, 0.5f, 0));
	}

	[Fact]
	public void dataToolsReadBackWhatTheyWrite() {
		Scenes.boot();
		Host.run(2f);
		string file = Path.Combine(saveDir, "out.xml");
		Schemas.SceneMap map = SceneMapConfig.findById("102");
		// The scene map is written to the file and read back, then its tiles, size, entry, model
		// and monster list are compared field by field.
		SceneMapConfig.serialize("102", file);
		Schemas.SceneMap back = SceneMapConfig.loadFromDisk(file);
		Assert.Equal((map.tiles, map.row, map.col, map.entry_x, map.model), (back.tiles, back.row, back.col, back.entry_x, back.model));
		Assert.Equal(map.monster.Select(m => (m.id, m.count, m.x, m.appear_params)), back.monster.Select(m => (m.id, m.count, m.x, m.appear_params)));

		// The table is captured before writing, so the comparison is against what boot loaded.
		var monsters = MonsterConfig.getAll().Select(m => (m.id, m.name, m.hp, m.skillId2, m.atkDisX2)).ToList();
		MonsterConfig.serialize(file);
		MonsterConfig.fromXml(xml(file));
		Assert.Equal(monsters, MonsterConfig.getAll().Select(m => (m.id, m.name, m.hp, m.skillId2, m.atkDisX2)));
		var npcs = NpcConfig.getAll().Select(n => (n.id, n.name, n.npc_type)).ToList();
		NpcConfig.serialize(file);
		NpcConfig.fromXml(xml(file));
		Assert.Equal(npcs, NpcConfig.getAll().Select(n => (n.id, n.name, n.npc_type)));
		Assert.Equal("http://www.w3.org/2001/XMLSchema", NpcConfig.xsd);

		// Each parameter value is printed with its type name, so a float or a vector read back as
		// a string would not match.
		string atoms(SkillTemplate s) {
			return string.Join(";", s.atoms.Select(a => a.name + a.start_time + a.script_name + string.Join(",", a.script_params.Select(p => p.Key + "=" + p.Value.GetType().Name + p.Value))));
		}
		// The skill files read the same where a comma is the decimal mark.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// The culture is changed for this thread only inside the try block and restored in
		// finally.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			// The saved list is sorted by id but the reloaded one is not, so loading must yield
			// the skills in id order.
			string[] skills = SkillConfig.getAllSkills().OrderBy(s => s.id).Select(s => s.id + atoms(s)).ToArray();
			SkillConfig.saveSkills(file);
			SkillConfig.loadSkillFromDisk(file);
			Assert.Equal(skills, SkillConfig.getAllSkills().Select(s => s.id + atoms(s)));

			// The effect carries a Vector3 and a float parameter plus two timed events, so the
			// reload must keep both value types and the order of the events.
			SkillEffectTemplate effect = new SkillEffectTemplate { name = "fire", prefab_name = "fireball", source_mono_name = "A", effect_mono_name = "B", trigger_mono_name = "C", result_mono_name = "D" };
			effect.source_params.Add(new KeyValuePair<string, object>("offset", new Vector3(1, 2.5f, 0)));
			effect.result_params.Add(new KeyValuePair<string, object>("damage", 1.5f));
			effect.events.Add(new KeyValuePair<float, string>(0.5f, "hit"));
			effect.events.Add(new KeyValuePair<float, string>(1f, "end"));
			SkillConfig.addEffect(effect);
			SkillConfig.saveEffects(file);
			SkillConfig.loadEffectsFromDisk(file);
			SkillEffectTemplate read = SkillConfig.findEffect("fire");
			Assert.NotSame(effect, read);
			Assert.Equal((effect.prefab_name, effect.result_mono_name), (read.prefab_name, read.result_mono_name));
			Assert.Equal(effect.source_params.Concat(effect.result_params), read.source_params.Concat(read.result_params));
			Assert.Equal(effect.events, read.events);
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	static XmlDocument xml(string file) {
		XmlDocument doc = new XmlDocument();
		doc.Load(file);
		return doc;
	}

	static GameObject uv(bool loop) {
		GameObject go = new GameObject("uv");
		go.AddComponent<MeshRenderer>();
		UVAction uv = go.AddComponent<UVAction>();
		uv.scrollSpeed = 1;
		uv.tileU = 0.5f;
		uv.loop = loop;
		return go;
	}

	[Fact]
	public void fpsUvScrollAndViewportFollowTheirClocksAndMarkers() {
		GameObject fps = new GameObject("fps");
		ShowFps show = fps.AddComponent<ShowFps>();
		// With timeScale at 0 the counter still reports about 30 frames per second of host time,
		// read from the text after its first space.
		Time.timeScale = 0;
		Host.run(1.2f);
		GameObject display = Host.roots().Single(g => g.name == "FPS Display");
		Assert.Equal(HideFlags.HideAndDontSave, display.hideFlags);
		string text = display.guiText.text;
		Assert.InRange(float.Parse(text.Substring(text.IndexOf(' ') + 1).Replace("FPS", "")), 29f, 32f);
		show.enabled = false;
		Assert.DoesNotContain(Host.roots(), g => g.name == "FPS Display");
		Time.timeScale = 1;

		GameObject once = uv(false), loop = uv(true);
		Host.run(0.7f);
		// With scrollSpeed 1 over 0.7 s, the non-looping scroll stops at tileU 0.5 and removes
		// itself, while the looping one wraps to 0.7 - 0.5 = 0.2.
		Assert.Equal(0.5f, once.renderer.material.GetTextureOffset("_MainTex").x);
		Assert.Null(once.GetComponent<UVAction>());
		Assert.Equal(0.2f, loop.renderer.material.GetTextureOffset("_MainTex").x, 3);

		camera();
		GameObject view = new GameObject("viewport");
		Camera cam = view.AddComponent<Camera>();
		UIViewport port = view.AddComponent<UIViewport>();
		port.topLeft = new GameObject("tl").transform;
		port.topLeft.position = new Vector3(-3.75f, 2.5f, 0);
		port.bottomRight = new GameObject("br").transform;
		port.bottomRight.position = new Vector3(3.75f, -2.5f, 0);
		port.fullSize = 4;
		// The markers span x -3.75 to 3.75 and y -2.5 to 2.5 of the main camera's 15 by 10 view.
		// The rect therefore starts at 3.75 / 15 = 0.25 with a width of 7.5 / 15 = 0.5, and the
		// size is fullSize 4 times 0.5 = 2.
		Host.step();
		Assert.Equal((0.25f, 0.25f, 0.5f, 0.5f), (cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height));
		Assert.Equal(2f, cam.orthographicSize);
	}

	static void move(GameObject go, float x) {
		MoveAction move = go.AddComponent<MoveAction>();
		move.offset_x = x;
		move.duration = 0.5f;
		move.enable();
	}

	[Fact]
	public void motionAndFadeHelpersArriveExactlyAndStop() {
		camera();
		GameObject a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c"), d = new GameObject("d");
		move(a, 3);
		move(b, 20);
		UIMoveAction ui = c.AddComponent<UIMoveAction>();
		ui.offset_x = 20;
		ui.duration = 0.5f;
		ui.enable();
		MoveByAction by = d.AddComponent<MoveByAction>();
		by.offset_y = 2;
		by.duration = 0.5f;
		by.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		by.enable();
		RotateAction turn = a.AddComponent<RotateAction>();
		turn.offset_eular_y = 90;
		turn.duration = 0.3f;
		turn.enable();
		RotateByAction turnBy = d.AddComponent<RotateByAction>();
		turnBy.offset_eular_z = 45;
		turnBy.duration = 0.5f;
		turnBy.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		turnBy.enable();
		// With LockYAction added, b starts at y 3 and ends at y 0.
		b.transform.position = new Vector3(0, 3, 0);
		b.AddComponent<LockYAction>();
		Host.run(0.7f);
		// MoveAction stays in the camera's view (x up to 7.5), UIMoveAction does not.
		Assert.True(a.transform.position == new Vector3(3, 0, 0) && a.transform.eulerAngles == new Vector3(0, 90, 0));
		Assert.True(b.transform.position == new Vector3(7.5f, 0, 0) && c.transform.position == new Vector3(20, 0, 0));
		Assert.True(d.transform.position == new Vector3(0, 2, 0) && d.transform.eulerAngles == new Vector3(0, 0, 45));
		Assert.All(new Component[] { a.GetComponent<MoveAction>(), a.GetComponent<RotateAction>(), b.GetComponent<MoveAction>(),
			c.GetComponent<UIMoveAction>(), d.GetComponent<MoveByAction>(), d.GetComponent<RotateByAction>() }, x => Assert.True(x == null));

		SpriteAlphaAction sprite = new GameObject("sprite").AddComponent<SpriteAlphaAction>();
		SpriteRenderer sr = sprite.gameObject.AddComponent<SpriteRenderer>();
		// Alpha goes from 1 toward 0.5 over one second, so it reads about 0.75 halfway and exactly
		// 0.5 at the end.
		sprite.to = 0.5f;
		sprite.duration = 1;
		sprite.enable();
		GameObject model = new GameObject("model");
		SkinnedMeshRenderer skin = child(model, "body").AddComponent<SkinnedMeshRenderer>();
		ModelSpriteAlphaAction fade = model.AddComponent<ModelSpriteAlphaAction>();
		fade.duration = 0.5f;
		fade.enable();
		Host.run(0.5f);
		Assert.Equal(0.75f, sr.color.a, 1);
		Host.run(1f);
		Assert.Equal(0.5f, sr.color.a);
		// The model fade ends at alpha 0, with the material switched to the Transparent/Diffuse
		// shader.
		Assert.Equal((0f, "Transparent/Diffuse"), (skin.material.color.a, skin.material.shader.name));
	}

	[Fact]
	public void bornRisesAndEffectsPlayTheirInactivePartsOnce() {
		GameObject monster = new GameObject("monster");
		monster.transform.position = new Vector3(0, 0.5f, 0);
		MeshRenderer mesh = child(monster, "body").AddComponent<MeshRenderer>();
		// The body first sinks below its parent, between -2.5 and -1.5 after 1.5 s, and its shader
		// gets _LandY equal to the parent's y of 0.5. By 2.2 s it is back at 0 and its tween is
		// gone.
		monster.AddComponent<BornAction>();
		Host.run(1.5f);
		Assert.InRange(mesh.transform.localPosition.y, -2.5f, -1.5f);
		Assert.Equal(("Custom/Normal Mapping", 0.5f), (mesh.material.shader.name, mesh.material.GetFloat("_LandY")));
		Host.run(0.7f);
		Assert.Equal(0f, mesh.transform.localPosition.y);
		Assert.Null(mesh.GetComponent<TweenPosition>());

		GameObject effect = new GameObject("effect");
		GameObject spark = child(effect, "spark");
		ParticleSystem ps = spark.AddComponent<ParticleSystem>();
		spark.SetActive(false);
		// The inactive particle child is played once with looping off and has stopped within 5 s.
		effect.AddComponent<ParticleAndAnimation>();
		Host.step();
		Assert.True(ps.isPlaying && !ps.loop);
		Host.run(5f);
		Assert.False(ps.isPlaying);
	}

	[Fact]
	public void aHitSlowsTheFighterForItsDurationAndALaunchLandsAndGivesControlBack() {
		PlayerControl cntl = fight(1);
		AnimationState ready = cntl.anim["ready"];
		SpeedAction normal = cntl.gameObject.AddComponent<SpeedAction>();
		normal.animState = ready;
		HitSpeedAction hit = cntl.gameObject.AddComponent<HitSpeedAction>();
		hit.animState = ready;
		hit.speed = 0.2f;
		hit.duration = 0.5f;
		hit.cntl = cntl;
		hit.enable();
		// While the hit lasts, the animation and hitSpeed both run at 0.2 and the ordinary
		// SpeedAction is disabled. After the 0.5 s duration both return to 1 and SpeedAction is
		// enabled again.
		Host.step();
		Assert.Equal((0.2f, 0.2f, false), (ready.speed, cntl.hitSpeed, normal.enabled));
		Host.run(0.6f);
		Assert.Null(cntl.GetComponent<HitSpeedAction>());
		Assert.Equal((1f, 1f, true), (ready.speed, cntl.hitSpeed, normal.enabled));
		Object.Destroy(normal);

		float y0 = cntl.transform.position.y;
		FloatAction up = cntl.gameObject.AddComponent<FloatAction>();
		up.float_speed = 10;
		up.float_angle = 90;
		up.float_g = 20;
		up.cntl = cntl;
		up.enable();
		Assert.False(cntl.control);
		Host.run(0.45f);
		// The range fits y = 10t - 10t²: at t 0.45 the rise is 4.5 - 2.025 = 2.475, just under the
		// 2.5 peak at t 0.5.
		Assert.InRange(cntl.transform.position.y - y0, 2.3f, 2.5f);
		Host.run(3f);
		Assert.Null(cntl.GetComponent<FloatAction>());
		// Once the player has landed at y 0, the FloatAction is gone and control is back.
		Assert.True(cntl.control && cntl.transform.position.y == 0);
	}

	[Fact]
	public void equipmentShowsTheWeaponTheBuffAndAfterImagesWhileMoving() {
		PlayerControl cntl = fight(1);
		foreach (string id in new[] { "2", "11", "14" }) {
			Bag.setEquipBuyed(id);
			Bag.setEquipEquiped(id, true, 1, 1);
		}
		Bag.equipFace(cntl);
		Host.run(0.5f);
		Assert.Equal(new[] { "weapon2" }, cntl.GetComponentsInChildren<WeaponBehaviour>().Select(w => w.name));
		Assert.NotNull(cntl.transform.Find("body_buff"));
		Assert.Equal("101_ghost", cntl.GetComponent<GhostAction>().material_clone);

		// Holding axis 1 at 1 for half a second draws after-images, each at a smaller x than the
		// player and with the ghost material.
		Host.setAxis("Axis 1", 1);
		Host.run(0.5f);
		Host.setAxis("Axis 1", 0);
		Assert.NotEmpty(Host.meshesDrawn);
		Assert.All(Host.meshesDrawn, m => Assert.True(m.position.x < cntl.transform.position.x && m.material.name.StartsWith("101_ghost")));
		Material faded = Host.meshesDrawn[0].material;
		Host.run(1f);
		Assert.Empty(Host.meshesDrawn);
		// Each after-image's own material goes with it.
		Assert.False(faded);
	}

	[Fact]
	public void iTweenSamplesSwingThereAndBack() {
		GameObject mover = new GameObject("mover");
		mover.AddComponent<MoveSample>();
		GameObject rocker = new GameObject("rocker");
		rocker.AddComponent<RotateSample>();
		rocker.AddComponent<SampleInfo>();
		Host.run(1.1f);
		Assert.InRange(mover.transform.position.x, 1.8f, 2f);
		Host.run(0.3f);
		Assert.InRange(rocker.transform.eulerAngles.x, 80f, 90f);
		Host.run(0.7f);
		Assert.InRange(mover.transform.position.x, 0f, 0.2f);
		Host.run(0.3f);
		Assert.InRange(rocker.transform.eulerAngles.x, 0f, 10f);
	}

	[Fact]
	public void firstRunUnpacksTheBundledArchiveThenStarts() {
		string data = Path.Combine(saveDir, "data");
		// The game's data folder is copied under the save directory so the test can add an archive
		// to its own StreamingAssets.
		foreach (string f in Directory.GetFiles(Host.dataPath, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(data, Path.GetRelativePath(Host.dataPath, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
		// A first run: Startup's firstUpdate with the copied data.
		void firstRun() {
			try {
				Host.dataPath = data;
				Host.platform = RuntimePlatform.WindowsEditor;
				GameObject boot = new GameObject("Startup");
				// The component is disabled so only the SendMessage below drives it, after
				// Config.loadFile has read the settings.
				boot.AddComponent<Startup>().enabled = false;
				Config.loadFile();
				boot.SendMessage("firstUpdate");
				Host.run(2f);
			} finally {
				Host.dataPath = null;
			}
		}
		// Without the archive the download fails: nothing is unpacked, recorded or started.
		firstRun();
		Assert.Equal(0, GameDataManager.instance.gameData.res_version);
		Assert.NotEqual("LoginScene", Host.loadedLevel);
		restart();
		using (ZipArchive zip = ZipFile.Open(Path.Combine(data, "StreamingAssets", "res1.zip"), ZipArchiveMode.Create)) {
			using (StreamWriter w = new StreamWriter(zip.CreateEntry("res/version.txt").Open())) w.Write("1");
		}
		firstRun();
		// The unpacked file lands under the save directory, the temporary update.zip is gone, and
		// the reloaded game data records resource version 1.
		Assert.Equal("1", File.ReadAllText(Path.Combine(saveDir, "res", "version.txt")));
		Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "update.zip")));
		GameDataManager.instance.load();
		Assert.Equal(1, GameDataManager.instance.gameData.res_version);
		Assert.Equal("LoginScene", Host.loadedLevel);
		Assert.True(UIContainer.getInstance().isPanelActive("EnterPanel"));
	}

	[Fact]
	public void aSecondPlayerDropsInWhenJoiningIsAllowed() {
		PlayerControl p1 = fight(1);
		Zone.instance.can_join_in_game = true;
		// Holding pad 1 key 24 at 100 for a step and releasing it opens the second player's panel;
		// key 4 changes the pick, and key 24 again confirms it.
		Host.setPadKey(1, 24, 100);
		Host.step();
		Host.setPadKey(1, 24, 0);
		Host.run(0.6f);
		Transform hp = HpPanel.instance.transform;
		Assert.True(hp.Find("Panel2").gameObject.activeSelf);
		Host.setPadKey(1, 4, 1);
		Host.step();
		Host.setPadKey(1, 4, 0);
		Assert.Equal("rat_small", hp.Find("Panel2/Head/Icon").GetComponent<UISprite>().spriteName);
		Host.run(0.6f);
		Host.setPadKey(1, 24, 100);
		Host.run(0.5f);
		Host.setPadKey(1, 24, 0);

		Assert.Equal(GamePlayerType.P2, Game.playerType);
		Assert.Equal(2, Game.player2.getVocation());
		GameObject p2 = GameObject.Find("Player2");
		// The second player appears at player 1's position, and the camera parent gains
		// Watch2PlayersBehaviour.
		Assert.True(p2.transform.position == p1.transform.position);
		Assert.Equal(GamePlayerType.P2, p2.GetComponent<PlayerControl>().playerType);
		Assert.NotNull(Camera.main.transform.parent.GetComponent<Watch2PlayersBehaviour>());
	}

	[Fact]
	public void townScenePutsThePlayerAtTheEntryAndAClickedNpcTalks() {
		Scenes.boot();
		Host.run(2f);
		Application.LoadLevel("TownScene");
		Host.step();
		camera().AddComponent<WatchPlayerBehaviour>();
		GameObject ui = new GameObject("UI Root");
		UIContainer container = ui.AddComponent<UIContainer>();
		container.container = child(ui, "Container");
		container.initPanels = new string[0];
		Game.player.setVocation(2);
		LoadingPanel.lastType = LoadingEventType.EnterTollgate;
		// error_msg is cleared first so the assertion sees only the line Scene.prepare adds.
		Config.error_msg = string.Empty;
		Scene.prepare("101");
		Host.run(1f);
		Assert.Equal("enter:101\n", Config.error_msg);
		GameObject player = Game.playerObject;
		// The player is named Player, placed at (-8, 0, 0), carries the Jiantou marker 2.5 above
		// it and becomes the camera's target.
		Assert.True(player.name == "Player" && player.transform.position == new Vector3(-8, 0, 0));
		Assert.Equal(2.5f, player.transform.Find("Jiantou(Clone)").localPosition.y);
		Assert.Same(player.transform, WatchPlayerBehaviour.instance.target);
		Assert.NotNull(GameObject.Find("Stage").GetComponent<Scene>());
		Assert.Equal(16, GameObject.Find("Tile").GetComponent<ScrollRpgToolBehaviour>().grid.row);

		GameObject npc = null;
		NpcConfig.createNpc("1", (name, res) => {
			npc = (GameObject)res;
			npc.AddComponent<NpcControl>().npc_template = NpcConfig.findById("1");
		});
		Host.step();
		npc.transform.position = new Vector3(-4, 0, 0);
		// The click is aimed one unit above the NPC's feet and projected through the main camera.
		Host.setMouse(Camera.main.WorldToScreenPoint(new Vector3(-4, 1, 0)));
		press(KeyCode.Mouse0);
		Assert.True(container.isPanelActive("NpcPanel"));
	}
}
