using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenery;

/// <summary>
/// The game scene. Creation order is Awake and Start order: /Templates first (an enemy template's
/// Awake makes MainActivity, whose Awake finds the scene's objects while all are still active),
/// /Main (Main.Start readies the camera view before the hero's Start zooms), /Weather, /Planet
/// (the ship hides itself in its Awake), /Canvas (MainGUI.Start shows the hero's first experience)
/// and the camera.
/// On the planet, (x, y) is the offset in units of surface from the hero's spot, which faces the camera.
/// </summary>
public static class PlanetScene
{
	static readonly string[] hero_clips = { "Idle", "Run", "Run2", "Walk", "PickUp2", "UseTorch", "Magic", "Fire", "UseBucket",
		"Attack3-1", "Attack3-2", "Attack3-3", "AttackReady", "UseHoe", "Cut", "Death", "Wound" };
	static readonly string[] enemy_clips = { "Enemy@Idle", "Enemy@Move", "Enemy@Attack1", "Enemy@Attack2", "Enemy@Damage", "Enemy@Die" };
	// Icon sprites besides the tradable keys: tools, counters, buildings.
	static readonly string[] more_icons = { "Axe", "Hoe", "Hammer", "Torch", "Sword", "Staff", "Coin", "Crystal", "Wish", "EXP_POINTS",
		"House", "Field", "Well", "Campfire", "Bridge", "Altar", "Mine", "Barn" };
	static readonly string[] books = { "Health", "Poisonous", "Gulliver", "Invisibility", "Desserts", "Dishes" };
	static readonly string[] counters = { "Wood", "Stone", "Metal", "Coin", "Crystal", "Pinion", "Wheat", "Carrot" };

	public static void Create()
	{
		GameObject templates = Templates();
		GameObject main = Obj("Main", null, typeof(Main), typeof(ActionsManager));
		GameObject weather = Obj("Weather", null);
		Obj("Meteo", weather.transform);
		// Rain is water (layer 4) over the whole surface: it fills wells, waters trees, puts fires out.
		GameObject rain = Obj("Rain", weather.transform, typeof(ParticleSystem), typeof(SphereCollider));
		rain.layer = 4;
		rain.GetComponent<SphereCollider>().radius = R + 2f;
		Obj("Snow", weather.transform);
		// What a meteor leaves on the ground.
		GameObject meteor_crystal = Ground(Obj("MeteoCrystal", weather.transform.GetChild(0), typeof(CrystalRockController)), 0f, -6f);
		meteor_crystal.tag = "Crystal";
		meteor_crystal.GetComponent<CrystalRockController>().type = "Meteo";

		GameObject planet = Planet(main.GetComponent<ActionsManager>());
		GameObject canvas = Canvas();
		GameObject camera = Obj("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -3f * R);

		Fill(templates, canvas, main, weather, planet, camera);
	}

	static GameObject Planet(ActionsManager actions)
	{
		GameObject root = Obj("Planet", null);
		GameObject planet = Obj("Planet_null", root.transform, typeof(SphereCollider), typeof(PlanetRotation));
		planet.layer = 10;
		planet.transform.localScale = Vector3.one * Params.PLANET_SCALE;
		planet.GetComponent<SphereCollider>().radius = Params.PLANET_RADIUS;
		Transform p = planet.transform;
		Obj("CGF", p);
		actions.Planet = planet;
		actions.dest_point = Ground(Obj("DestPoint", p), 0f, 0f, 0f);
		actions.dest_point2 = Ground(Obj("DestPoint2", p), 0f, 0f, 0f);

		Transform builds = Obj("Builds", p, typeof(BuildsManager)).transform;
		Building("House", builds, "House", 4, -6f, 0f);
		for (int i = 0; i < 3; i++)
		{
			BuildController field = Building("Field" + (i + 1), builds, "Field", 3, -6f + 3f * i, 3f);
			field.gameObject.AddComponent<FieldController>().id_field = i;
			// Fields and trees answer a tap while the hero is unselected (ActionsManager's touch elements).
			field.tag = "TouchElement";
		}
		Building("Altar", builds, "Altar", 5, -6f, -3f);
		Ground(Obj("Mine", builds, typeof(MineController)), -6f, 6f, 0f);
		Ground(Obj("Barn", builds, typeof(BarnController)), 6f, 6f, 0f);

		Transform trees = Obj("Trees", p, typeof(TreesManager)).transform;
		Ground(Tree("Pine1", trees, "Pine1", "nut"), -3f, 6f);
		Ground(Tree("Encine1", trees, "Encine1", "bellota"), 0f, 6f).AddComponent<BurnController>();
		Ground(Tree("Bush", trees, "Bush", "berry"), 3f, 6f);

		Obj("Enemies", p, typeof(EnemiesManager));
		Ship(p);
		Transform resources = Obj("Resources", p, typeof(ResourcesManager)).transform;
		foreach (string key in counters)
		{
			Obj(key, resources, typeof(Text));
		}
		actions.character_movement = Hero(p, actions, trees, builds);

		Ground(Obj("Rock1", p), 3f, 3f).tag = "Rock";
		Ground(Obj("Rock2", p), 6f, 3f).tag = "Rock";
		Ground(Obj("Crystal1", p, typeof(CrystalRockController)), 6f, 0f).tag = "Crystal";
		Ground(Obj("CrystalUnique", p, typeof(UniqueCrystalRockController)), -3f, -3f).tag = "Crystal";
		Ground(Pickable("Wood1", p, "Wood", 3), -3f, 0f);
		Ground(Pickable("Pinion1", p, "Pinion", 1), 3f, 0f);
		// The gathering wishes ask to pick up three champignons and three mushrooms.
		Ground(Pickable("Champignon1", p, "Champignon", 1), 6f, -3f);
		Ground(Pickable("Champignon2", p, "Champignon", 1), 6f, -6f);
		Ground(Pickable("Champignon3", p, "Champignon", 1), -6f, -6f);
		Ground(Pickable("Mushroom1", p, "Mushroom", 1), 9f, -3f);
		Ground(Pickable("Mushroom2", p, "Mushroom", 1), 9f, 0f);
		Ground(Pickable("Mushroom3", p, "Mushroom", 1), -9f, 0f);
		// Markers on bare ground, one beyond the trees: a tap on one is a tap on the planet there.
		Ground(Obj("Spot1", p), 0f, -3f, 0f);
		Ground(Obj("Spot2", p), -3f, -6f, 0f);
		Ground(Obj("Spot3", p), 1.5f, 8.5f, 0f);
		return root;
	}

	static Character Hero(Transform planet, ActionsManager actions, Transform trees, Transform builds)
	{
		GameObject go = Ground(Obj("Character", planet, typeof(Character), typeof(CharacterSpecialStates)), 0f, 0f, 0f);
		// The hero's forward is the outward normal (Character.Update keeps it so).
		go.transform.forward = go.transform.position.normalized;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0f, 0.5f);
		box.size = new Vector3(0.8f, 0.8f, 1f);
		Character hero = go.GetComponent<Character>();
		hero.anim = Anim(go, 1f, hero_clips);
		hero.dest_point = actions.dest_point.transform;
		hero.dest_point2 = actions.dest_point2.transform;
		hero.trees_parent = trees;
		hero.builds_parent = builds;
		Put(hero, go.transform, "character_GO", "dummy_GO", "plant_tree", "selected_base", "Hit_effect", "magic_aura");
		// The dummy floats 5 units up and looks at the destination; its child marks the way.
		hero.dummy_GO.localPosition = new Vector3(0f, 0f, 5f);
		Obj("LookPoint", hero.dummy_GO).transform.localPosition = new Vector3(0f, 0f, 2f);
		// New trees and buildings go down there, clear of the hero.
		hero.plant_tree.localPosition = new Vector3(0f, -2f, 0f);
		hero.Hit_effect.SetActive(false);
		hero.magic_aura.SetActive(false);

		GameObject torch = Obj("Torch", go.transform, typeof(TorchController), typeof(BoxCollider));
		torch.transform.localPosition = new Vector3(0.3f, 0f, 1f);
		torch.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
		GameObject flame = Obj("TorchFlame", torch.transform, typeof(BoxCollider));
		flame.layer = 11;
		flame.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
		torch.GetComponent<TorchController>().flame = flame;
		// The hero's own torch is no tap target.
		torch.tag = flame.tag = "No action";
		return hero;
	}

	static void Ship(Transform planet)
	{
		GameObject go = Ground(Obj("Spaceship", planet, typeof(SpaceShipController)), 3f, -3f, 2f);
		AnimationClip clip = new AnimationClip("Spaceship_anim", 3f);
		clip.AddEvent(new AnimationEvent { time = 0f, functionName = "TurnOnFire" });
		go.AddComponent<Animation>().AddClip(clip, "Spaceship_anim");
		go.GetComponent<SpaceShipController>().spaceship_model = go;
	}

	static BuildController Building(string name, Transform parent, string type, int levels, float x, float y)
	{
		GameObject go = Obj(name, parent, typeof(BuildController));
		BuildController build = go.GetComponent<BuildController>();
		build.build_type = type;
		build.model_levels = new GameObject[levels];
		for (int i = 0; i < levels; i++)
		{
			// The House takes its hit box from the model shown; the models' own boxes stay off.
			BoxCollider box = Obj("Level" + (i + 1), go.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
			box.size = Vector3.one * 1.5f;
			box.enabled = false;
			build.model_levels[i] = box.gameObject;
		}
		Ground(go, x, y);
		return build;
	}

	static GameObject Tree(string name, Transform parent, string type, string fruit)
	{
		GameObject go = Obj(name, parent, typeof(TreeController));
		go.layer = 8;
		go.tag = "TouchElement";
		TreeController tree = go.GetComponent<TreeController>();
		tree.tree_type = type;
		tree.fruit_name = fruit;
		Put(tree, go.transform, "young", "adult", "stump", "leaves", "ground_wood", "icon");
		tree.leaves.SetActive(false);
		tree.ground_wood.SetActive(false);
		tree.icon.SetActive(false);
		tree.icon.AddComponent<Image>();
		tree.icon.AddComponent<lookAtCamera>();
		// Fruits hang at the foot of the trunk: with no physics here, shaken ones stay where they
		// hung, and there they don't stand between the camera and the tree.
		tree.fruits_nodes = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			tree.fruits_nodes[i] = Obj("FruitNode" + i, tree.adult.transform);
			tree.fruits_nodes[i].transform.localPosition = new Vector3(1.2f * (float)System.Math.Cos(2.1 * i), 0f, 1.2f * (float)System.Math.Sin(2.1 * i));
		}
		return go;
	}

	static GameObject Pickable(string name, Transform parent, string key, int quantity)
	{
		GameObject go = Obj(name, parent, typeof(PickableData), typeof(Rigidbody), typeof(enableKinematic));
		go.tag = "Pickable";
		go.GetComponent<PickableData>().key = key;
		go.GetComponent<PickableData>().quantity = quantity;
		go.GetComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	/// <summary>
	/// The prefabs, each 10 units from the next so that none touches another.
	/// </summary>
	static GameObject Templates()
	{
		GameObject root = Obj("Templates", null, typeof(TemplatesShelf));
		root.transform.position = new Vector3(0f, -1000f, 0f);
		Transform t = root.transform;

		GameObject campfire = Building("Campfire", t, "Campfire", 1, 0f, 0f).gameObject;
		GameObject fire = Obj("Fire", campfire.transform, typeof(BoxCollider));
		fire.layer = 11;
		fire.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
		campfire.AddComponent<CampfireController>().fire = fire;
		Building("Well", t, "Well", 3, 0f, 0f).gameObject.AddComponent<WellController>();
		Building("Bridge", t, "Bridge", 1, 0f, 0f);
		Tree("Pine1", t, "Pine1", "nut").AddComponent<BoxCollider>();
		Tree("Pine2", t, "Pine2", "nut").AddComponent<BoxCollider>();
		for (int i = 1; i <= 3; i++)
		{
			Tree("Encine" + i, t, "Encine" + i, "bellota").AddComponent<BoxCollider>();
		}
		Tree("Bush", t, "Bush", "berry").AddComponent<BoxCollider>();
		foreach (string[] fruit in new[] { new[] { "nut", "Pinion" }, new[] { "bellota", "Acorn" }, new[] { "berry", "Berry" }, new[] { "wood", "Wood" } })
		{
			Pickable(fruit[0], t, fruit[1], 1).AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
		}
		Effect("Water", t, 4, 3f);
		Effect("BurnFlame", t, 11, 3f);
		Effect("ElectricSpell", t, 0, 1f);
		Effect("Little_explosion", t, 0, 1f);
		Effect("destroyBuild", t, 0, 1f);
		Obj("Frog", t, typeof(Rigidbody), typeof(enableKinematic));
		Obj("IceBlock", t);
		Obj("Cure_effect", t, typeof(ParticleSystem));
		Obj("Special_effect", t, typeof(ParticleSystem));
		Ui("TimeStatus", t, typeof(TimeStatusController));
		Ui("EnemyStatus", t, typeof(EnemyStatusController));
		Enemy("Bug", t, EnemyController.ENEMY_TYPE.BUG, 0);
		Enemy("Lyme", t, EnemyController.ENEMY_TYPE.LYME, 0);
		Enemy("Poison_flower", t, EnemyController.ENEMY_TYPE.POISON_FLOWER, 2);
		Enemy("Giant_bee", t, EnemyController.ENEMY_TYPE.GIANT_BEE, 0);
		Enemy("Carnivorous_plant", t, EnemyController.ENEMY_TYPE.CARNIVOROUS_PLANT, 0);
		Enemy("Bat", t, EnemyController.ENEMY_TYPE.BAT, 0);
		Enemy("Venom_spider", t, EnemyController.ENEMY_TYPE.VENOM_SPIDER, 3);
		Enemy("Fire_demon", t, EnemyController.ENEMY_TYPE.FIRE_DEMON, 0);

		for (int i = 0; i < t.childCount; i++)
		{
			t.GetChild(i).localPosition = new Vector3(10f * i, 0f, 0f);
			t.GetChild(i).localRotation = Quaternion.identity;
		}
		return root;
	}

	static void Effect(string name, Transform parent, int layer, float time)
	{
		GameObject go = Obj(name, parent, typeof(ParticleSystem), typeof(AutoDestruct));
		go.layer = layer;
		go.GetComponent<AutoDestruct>().destroy_time = time;
		// Water and fire reach what they touch.
		if (layer != 0)
		{
			go.AddComponent<BoxCollider>();
		}
	}

	static void Enemy(string name, Transform parent, EnemyController.ENEMY_TYPE type, int poison)
	{
		GameObject go = Obj(name, parent, typeof(EnemyController), typeof(BoxCollider));
		go.layer = 13;
		EnemyController enemy = go.GetComponent<EnemyController>();
		enemy.enemy_type = type;
		enemy.POISON_ATTACK_PROB = poison;
		enemy.anim = Anim(go, 1f, enemy_clips);
		enemy.enemy_model = Obj("Model", go.transform);
		enemy.enemy_mesh = Obj("Mesh", enemy.enemy_model.transform, typeof(MeshRenderer));
		Put(enemy, go.transform, "Hit_effect", "dest_point");
		enemy.Hit_effect.SetActive(false);
		enemy.drop_element = Pickable("DropBag", go.transform, "Coin", 1);
		enemy.drop_element.AddComponent<BoxCollider>();
		enemy.drop_element.SetActive(false);
		enemy.mat_levels = new[] { new Material(name + "1"), new Material(name + "2"), new Material(name + "3") };
	}

	static GameObject Canvas()
	{
		GameObject canvas = Ui("Canvas", null, typeof(Canvas));
		Transform c = canvas.transform;
		CraftGUI craft = Gui<CraftGUI>("CraftGUI", c);
		MainGUI main_gui = Gui<MainGUI>("MainGUI", c);
		Panel(main_gui, "dialog_panel", "dialog_text", "dialog_portrait");
		Panel(main_gui, "counter_panel", "counter_icon", "counter_text");
		main_gui.counter_panel.AddComponent<ScaleOnEnable>();
		Put(main_gui, main_gui.transform, "wish_star");
		main_gui.wish_star.AddComponent<StarAnimation>();
		Panel(main_gui, "character_GUI", "health_text", "health_bar", "level_text", "crystals_text", "exp_text", "exp_bar");
		List<string> icons = new List<string>(craft.keys);
		icons.AddRange(more_icons);
		main_gui.icons = Sprites(icons);
		main_gui.book_icons = Sprites(books);
		List<string> portraits = new List<string>();
		foreach (string who in new[] { "Arco", "Merchant1", "Merchant2", "Merchant3" })
		{
			portraits.AddRange(new[] { who + "_0", who + "_1", who + "_2" });
		}
		main_gui.portraits = Sprites(portraits);
		RecipeNotifyController notify = Ui("RecipesNotify", main_gui.transform, typeof(RecipeNotifyController)).GetComponent<RecipeNotifyController>();
		Panel(notify, "notify_panel", "title_text", "recipe_icon", "recipe_name");

		Transform alerts = Ui("AlertsGUI", c).transform;
		foreach (string advice in new[] { "MeteoAdvice", "RainAdvice", "InfectAdvice", "SpaceshipAdvice" })
		{
			Ui(advice, alerts, typeof(Image), typeof(ScaleAnimation));
		}
		// MainActivity reads child 1 (icon), 3 (amount) and 4 / 1 (the button's text).
		Transform video = Ui("VideoRewardAdvice", alerts, typeof(Image), typeof(ScaleAnimation)).transform;
		Ui("Title", video, typeof(Text));
		Ui("Icon", video, typeof(Image));
		Ui("Label", video, typeof(Text));
		Ui("Amount", video, typeof(Text));
		Transform button = Ui("VideoButton", video, typeof(Button)).transform;
		Ui("Icon", button, typeof(Image));
		Ui("Text", button, typeof(Text));

		SeedsGUI seeds = Gui<SeedsGUI>("SeedsGUI", c);
		for (int i = 0; i < seeds.seed_slots.Length; i++)
		{
			seeds.seed_slots[i] = Ui<Image>("Seed" + i, seeds.transform);
			seeds.seed_counters[i] = Ui<Text>("Counter", seeds.seed_slots[i].transform);
		}
		ActionsGUI actions = Gui<ActionsGUI>("ActionsGUI", c);
		Panel(actions, "enemies_loot_panel", "loot_coins_text", "loot_crystals_text");
		Panel(actions, "crop_reward_panel", "crop_reward_icon", "crop_reward_text");
		Panel(actions, "seeds_found_panel", "seeds_icon", "seeds_text");
		Panel(actions, "minerals_found_panel", "minerals_icon", "minerals_text");
		Panel(actions, "update_panel", "update_title", "update_icons", "update_numbers", "max_level_text", "update_btn");
		Panel(actions, "water_bucket_panel", "water_text");
		Shop(Gui<ShopGUI>("ShopGUI", c), craft, c);
		Gui<LevelUpGUI>("LevelUpGUI", c);
		for (int i = 0; i < craft.recipe_slots.Length; i++)
		{
			craft.recipe_slots[i] = Ui<Image>("Recipe" + i, craft.transform);
			craft.recipe_names[i] = Ui<Text>("Name", craft.recipe_slots[i].transform);
			craft.recipe_materials[i] = Ui<Text>("Materials", craft.recipe_slots[i].transform);
		}
		Gui<MineGUI>("MineGUI", c);
		GameObject fade = Ui("Fade", c, typeof(Image), typeof(CanvasGroup));
		fade.GetComponent<CanvasGroup>().interactable = fade.GetComponent<CanvasGroup>().blocksRaycasts = false;
		Ui("CombatGUI", c);
		Gui<ToolsGUI>("ToolsGUI", c);
		Buildings(Gui<BuildingsGUI>("BuildingsGUI", c));
		InAppShopGUI inapp = Gui<InAppShopGUI>("InAppShopGUI", c);
		Panel(inapp, "sword_item", "inapp1_text", "price_text1");
		Panel(inapp, "coin_treasure_item", "inapp4_text", "price_text4");
		Panel(inapp, "waiting_panel", "waiting_text").gameObject.AddComponent<WaitingHide>();
		RewardsGUI rewards = Gui<RewardsGUI>("RewardsGUI", c);
		for (int i = 1; i <= 4; i++)
		{
			Panel(rewards, "btn" + i, "get" + i);
		}
		SeedsTree(Gui<SeedsTreeGUI>("SeedsTreeGUI", c));
		Wishes(Gui<WishesGUI>("WishesGUI", c));
		return canvas;
	}

	static T Gui<T>(string name, Transform parent) where T : Component
	{
		return (T)Ui(name, parent, typeof(CanvasGroup), typeof(T)).GetComponent(typeof(T));
	}

	/// <summary>
	/// Slots as ShopGUI indexes them: a seller slot is a Button with 0/0 price, 1 icon, 2/0 count;
	/// a cart slot a Button with 0 icon, 1/0 count. The buy/sell dialog is its own panel, since
	/// ShowDialog opens it without showing the shop.
	/// </summary>
	static void Shop(ShopGUI shop, CraftGUI craft, Transform canvas)
	{
		shop.Craft_GUI = craft;
		shop.Merchant_sprite = Sprites(new[] { "Merchant1", "Merchant2", "Merchant3" });
		shop.Seller_slots_parent = Ui("SellerSlots", shop.transform).transform;
		shop.seller_slot1 = Ui("SellerSlot", shop.Seller_slots_parent, typeof(Button));
		Ui<Text>("Text", Ui("Price", shop.seller_slot1.transform).transform);
		// The slot's placeholder icon: ShopGUI reads every slot's sprite name when it looks a good up.
		Ui<Image>("Icon", shop.seller_slot1.transform).sprite = new Sprite("SellerSlot");
		Ui<Text>("Text", Ui("Count", shop.seller_slot1.transform).transform);
		Transform cart = Ui("Cart", shop.transform).transform;
		for (int i = 0; i < shop.buyer_slots.Length; i++)
		{
			shop.buyer_slots[i] = Ui("CartSlot" + i, cart, typeof(Button));
			Ui("Icon", shop.buyer_slots[i].transform, typeof(Image));
			Ui<Text>("Text", Ui("Count", shop.buyer_slots[i].transform).transform);
		}
		Transform dialog = Ui("MerchantDialog", canvas).transform;
		shop.Dialog = dialog.gameObject;
		Put(shop, dialog, "dialog_merchant1", "dialog_merchant2", "dialog_btn1_text", "dialog_btn2_text");
		dialog.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each icon sits in a slot holding the Button; the mine and barn slots start locked and their
	/// costs are scene text.
	/// </summary>
	static void Buildings(BuildingsGUI gui)
	{
		foreach (string b in new[] { "campfire", "well", "bridge", "mine", "barn" })
		{
			Transform slot = Ui(b + "_slot", gui.transform, typeof(Button)).transform;
			foreach (string field in new[] { b + "_icon", b + "_title", b + "_mat0", b + "_mat1", "lock_" + b })
			{
				if (typeof(BuildingsGUI).GetField(field) != null)
				{
					Put(gui, slot, field);
				}
			}
		}
		gui.mine_icon.transform.parent.GetComponent<Button>().enabled = false;
		gui.barn_icon.transform.parent.GetComponent<Button>().enabled = false;
		gui.bridge_mat0.text = "10";
		gui.bridge_mat1.text = "5";
		gui.mine_mat0.text = "20";
		gui.mine_mat1.text = "10";
		gui.barn_mat0.text = "40";
		gui.barn_mat1.text = "15";
	}

	/// <summary>
	/// Child 0 the background, child 1 the grid: its child 0 a heading, then one slot per seed
	/// (0 icon, 1 name, 2/0 count).
	/// </summary>
	static void SeedsTree(SeedsTreeGUI gui)
	{
		Put(gui, gui.transform, "background_panel");
		Transform grid = Ui("Seeds", gui.transform, typeof(GridLayoutGroup)).transform;
		gui.layout = grid.GetComponent<GridLayoutGroup>();
		Ui("Heading", grid, typeof(Text));
		gui.seeds_names = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			Transform slot = Ui("Seed" + i, grid, typeof(Button)).transform;
			Ui("Icon", slot, typeof(Image));
			gui.seeds_names[i] = Ui<Text>("Name", slot);
			Ui<Text>("Text", Ui("Count", slot).transform);
		}
	}

	// One row per track: its text, icon, progress bar (in its frame), reward (in its box) and claim button.
	static void Wishes(WishesGUI gui)
	{
		for (int i = 0; i < 4; i++)
		{
			Transform row = (gui.wishes[i] = Ui("Wish" + i, gui.transform)).transform;
			gui.wishes_texts[i] = Ui<Text>("Text", row);
			gui.wishes_icons[i] = Ui<Image>("Icon", row);
			gui.wishes_progress_bar[i] = Ui<Image>("Bar", Ui("Progress", row).transform);
			gui.wishes_progress_texts[i] = Ui<Text>("ProgressText", row);
			gui.wishes_reward_count[i] = Ui<Text>("Count", Ui("Reward", row).transform);
			gui.wishes_complete_btn[i] = Ui("ClaimButton", row, typeof(Button));
			Ui("Text", gui.wishes_complete_btn[i].transform, typeof(Text));
		}
	}
}

/// <summary>
/// Unity keeps prefabs out of play. Here they wait under /Templates, which is put away as soon as
/// TemplatesActivity has indexed it (first of all Starts), so that no prefab starts (AutoDestruct
/// would destroy it); their Awake has run (an enemy's makes MainActivity).
/// </summary>
class TemplatesShelf : MonoBehaviour
{
	void Start()
	{
		TemplatesActivity.getInstance().init();
		gameObject.SetActive(false);
	}
}
