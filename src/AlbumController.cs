/*
 * Builds a photo album screen: it lays out one level's photo cards (or the saved favorites) three
 * to a row, dims and locks photos not yet obtained, badges favorites, and in the favorites view
 * adds buttons that swap neighbouring entries. Pressing an obtained card goes through DownPhoto to
 * CreateObtainPhoto, which replaces the grid with a single enlarged copy that can be dragged and
 * stepped through zoom levels, while Update eases its scale toward the current zoom target every
 * frame. ClosePhoto removes that copy and rebuilds the grid. The grid objects are tracked in
 * hash_arr_photo and three lists so that DestroyPhotoList can tear them down together. Start must
 * fill list_photo before the first layout, because every card is instantiated from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class AlbumController : MonoBehaviour
{
	// 眷属ごとの写真オブジェクトを登録する
	public GameObject Photo_0_0;
	public GameObject Photo_0_1;
	public GameObject Photo_0_2;
	public GameObject Photo_0_3;
	public GameObject Photo_0_4;
	public GameObject Photo_0_5;
	public GameObject Photo_0_6;
	public GameObject Photo_0_7;
	public GameObject Photo_0_8;
	public GameObject Photo_0_9;
	public GameObject Photo_1_0;
	public GameObject Photo_1_1;
	public GameObject Photo_1_2;
	public GameObject Photo_1_3;
	public GameObject Photo_1_4;
	public GameObject Photo_1_5;
	public GameObject Photo_1_6;
	public GameObject Photo_1_7;
	public GameObject Photo_1_8;
	public GameObject Photo_1_9;
	public GameObject Photo_2_0;
	public GameObject Photo_2_1;
	public GameObject Photo_2_2;
	public GameObject Photo_2_3;
	public GameObject Photo_2_4;
	public GameObject Photo_2_5;
	public GameObject Photo_2_6;
	public GameObject Photo_2_7;
	public GameObject Photo_2_8;
	public GameObject Photo_2_9;
	public GameObject Photo_3_0;
	public GameObject Photo_3_1;
	public GameObject Photo_3_2;
	public GameObject Photo_3_3;
	public GameObject Photo_3_4;
	public GameObject Photo_3_5;
	public GameObject Photo_3_6;
	public GameObject Photo_3_7;
	public GameObject Photo_3_8;
	public GameObject Photo_3_9;
	public GameObject Photo_4_0;
	public GameObject Photo_4_1;
	public GameObject Photo_4_2;
	public GameObject Photo_4_3;
	public GameObject Photo_4_4;
	public GameObject Photo_4_5;
	public GameObject Photo_4_6;
	public GameObject Photo_4_7;
	public GameObject Photo_4_8;
	public GameObject Photo_4_9;
	public GameObject Photo_5_0;
	public GameObject Photo_5_1;
	public GameObject Photo_5_2;
	public GameObject Photo_5_3;
	public GameObject Photo_5_4;
	public GameObject Photo_5_5;
	public GameObject Photo_5_6;
	public GameObject Photo_5_7;
	public GameObject Photo_5_8;
	public GameObject Photo_5_9;
	public GameObject Photo_6_0;
	public GameObject Photo_6_1;
	public GameObject Photo_6_2;
	public GameObject Photo_6_3;
	public GameObject Photo_6_4;
	public GameObject Photo_6_5;
	public GameObject Photo_6_6;
	public GameObject Photo_6_7;
	public GameObject Photo_6_8;
	public GameObject Photo_6_9;
	public GameObject Photo_7_0;
	public GameObject Photo_7_1;
	public GameObject Photo_7_2;
	public GameObject Photo_7_3;
	public GameObject Photo_7_4;
	public GameObject Photo_7_5;
	public GameObject Photo_7_6;
	public GameObject Photo_7_7;
	public GameObject Photo_7_8;
	public GameObject Photo_7_9;
	public GameObject Photo_8_0;
	public GameObject Photo_8_1;
	public GameObject Photo_8_2;
	public GameObject Photo_8_3;
	public GameObject Photo_8_4;
	public GameObject Photo_8_5;
	public GameObject Photo_8_6;
	public GameObject Photo_8_7;
	public GameObject Photo_8_8;
	public GameObject Photo_8_9;
	public GameObject Photo_9_0;
	public GameObject Photo_9_1;
	public GameObject Photo_9_2;
	public GameObject Photo_9_3;
	public GameObject Photo_9_4;
	public GameObject Photo_9_5;
	public GameObject Photo_9_6;
	public GameObject Photo_9_7;
	public GameObject Photo_9_8;
	public GameObject Photo_9_9;

	public GameObject PhotoNotFound; // 未取得時の画像
	public GameObject LockIcon; // 写真の右上に表示する鍵アイコン
	public GameObject FavoriteExchangeButton; // お気に入りの入れ替えをするボタン
	public GameObject FavoriteBadge; // お気に入りが登録された写真のバッジ

	int card_stage_w = 460; // 写真を登録するステージの横幅
	/// <summary>
	/// Only half of this height is used in the layout: the first row's centre sits at 660/2 - 60 =
	/// 270 local units.
	/// </summary>
	int card_stage_h = 660; // 写真を登録するステージの縦幅
	int card_gap = 20;		// 写真同士の間隔
	/// <summary>
	/// Divides the index into rows, so index 4 / 3 falls in row 1. The column comes separately from
	/// i % 3 in ArrangementPhotoList.
	/// </summary>
	int card_w_len = 3;		// 1行に写真を入れる数
	int card_h_len = 3;		// 縦に写真を入れる数

	/// <summary>
	/// The enlarged copy made by CreateObtainPhoto. It is null while the grid is showing, and
	/// MoveObtainPhotoZoom skips its work in that case.
	/// </summary>
	GameObject obtain_photo; // 拡大表示した画像の参照
	Vector3 obtain_photo_default_scale; // 拡大表示した画像の大きさ
	Vector3 obtain_photo_default_position; // 拡大表示した画像の座標
	Vector2 obtain_zoom_position;
	/// <summary>
	/// Steps through 0, 1 and 2, which MoveObtainPhotoZoom maps to scale factors of 1, 1.3 and 2.
	/// </summary>
	int obtain_photo_zoom_cnt; // 拡大表示制御に使うカウント
	int obtain_photo_zoom_lmt; // 拡大表示制御で使うカウントの上限

	PrmObject prm_object; // PrmObjectをアタッチしているGameObjのスクリプト
	UtilObject util_object; // UtilObjectアタッチしているGameObjのスクリプト

	/// <summary>
	/// Maps each "L_N" key to its prefab. hash_arr_photo uses the same keys, but its values are the
	/// card instances currently in the grid.
	/// </summary>
	Hashtable list_photo; // 写真の表示用データを格納するハッシュ
	Hashtable hash_arr_photo; // 生成されている写真のゲームオブジェクトを格納する配列
	Vector3 photo_default_scale; // 写真のデフォルトのスケールを格納する
	Vector3 photo_default_position; // 写真のデフォルトの座標を格納する
	string photo_zoom_id; // 拡大表示が行われている写真のIDを格納する
	bool photo_zoom_flg; // 写真の拡大表示が行われているか否か

	bool photo_zoom_favorite_flg; // お気に入りにしている写真か否か
	List<GameObject> list_lock_icon; // 写真カードに表示する鍵アイコンの参照格納配列
	int now_album_level; // 現在表示している図鑑の眷属のレベル
	/// <summary>
	/// In the normal view this is the N of "L_N". In the favorites view it is the position in
	/// ListFavoriteData.
	/// </summary>
	int now_select_photo_num;
	bool now_obtain_photo_flg; // 現在カーソルを合わせている写真は取得済みか否か

	Canvas album_canvas;
	List<GameObject> list_favorite_exchange; // お気に入りの入れ替え用のボタンの参照配列
	List<GameObject> list_favorite_badge; // お気に入りバッジの参照配列
	/* DragObtainPhoto用 */
	Vector2 drag_start_pos;
	/// <summary>
	/// The photo's position when the drag began. Each drag event adds the total pointer offset to
	/// this value instead of adding up small steps.
	/// </summary>
	Vector3 drag_photo_pos;
	bool drag_start_flg;
    // Start is called before the first frame update
    void Start()
    {
		// Both objects are looked up by name, so the scene must contain objects with exactly these
		// names, each carrying the matching component.
		prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject> ();
		util_object = GameObject.Find("UtilObject").GetComponent<UtilObject> ();

		photo_zoom_id = "";
		photo_zoom_flg = false;

		PlayerPrefs.GetInt ("now_album_level");
		// Restores the level last saved by the NowAlbumLevel setter. GetInt returns 0 for a key
		// that was never saved, so the first visit opens level 0.
		now_album_level = PlayerPrefs.GetInt ("now_album_level");
		now_select_photo_num = 0;
		obtain_photo_zoom_cnt = 0;
		// With a limit of 2, a third zoom press wraps the count back to 0.
		obtain_photo_zoom_lmt = 2;
		now_obtain_photo_flg = false;
		// Serves as the reference rectangle when DragObtainPhoto converts the pointer into local
		// coordinates.
		album_canvas = GetComponentInChildren<Canvas> ();

		// These loads run before the layout, which reads ListObtainData through CheckObtainPhoto
		// and reads ListFavoriteData directly.
		prm_object.LoadObtainData ();
		prm_object.LoadFavoriteData ();

		// This must come before ArrangementPhotoList, which instantiates every card from
		// list_photo.
		InitPhotoHashtable ();
		ArrangementPhotoList ();
    }

    // Update is called once per frame
    void Update()
    {
		MoveObtainPhotoZoom ();
    }

	/// <summary>
	/// Builds a flat index with ten slots per level, so level 3, photo 7 gives key 37. It reads
	/// that entry's "flg" value as a bool.
	/// </summary>
	bool CheckObtainPhoto(int _lv, int _num) {
		int key = _lv * 10 + _num;
		Debug.Log ("----");
		Debug.Log (_lv);
		Debug.Log (_num);
		Debug.Log (key);
		return (bool)prm_object.ListObtainData [key] ["flg"];
	}

	/// <summary>
	/// Recreates the tracking lists on every call, so DestroyPhotoList only ever sees the objects
	/// from the latest layout.
	/// </summary>
	void ArrangementPhotoList() {
		int lv = now_album_level;
		list_lock_icon = new List<GameObject> ();
		list_favorite_exchange = new List<GameObject> ();
		list_favorite_badge = new List<GameObject> ();
		hash_arr_photo = new Hashtable ();
		obtain_photo_zoom_cnt = 0;

		int photo_len = 0;

		// The favorites view loops up to FavoriteLmt slots. The normal view loops over PhotoLmt
		// photos of the current level.
		if (prm_object.VisibleFavoriteFlg) {
			photo_len = prm_object.FavoriteLmt;
		} else {
			photo_len = prm_object.PhotoLmt;
		}
		for (int i = 0; i < photo_len; i++) {
			string key = "";
			float padding_x = card_gap;
			if (prm_object.VisibleFavoriteFlg) {
				key = prm_object.ListFavoriteData[i];
				// The loop stops at the first empty favorite slot, so entries after a gap are not
				// shown.
				if (key == "") {
					break;
				}
				padding_x = card_gap;
			} else {
				// Level 2, index 5 gives the key "2_5", matching the keys in list_photo.
				key = lv.ToString () + "_" + i.ToString();
			}

			/*** スロットの生成 ***/
			GameObject _photo = Instantiate((GameObject)list_photo [key], Vector3.zero, Quaternion.identity);
			// Naming the instance by its key lets DownPhoto recover which photo was pressed.
			_photo.name = key;
			_photo.transform.SetParent(this.transform, false);
			Vector3 _scale = _photo.transform.localScale;
			float _magnification = 0.15f;
			_photo.transform.localScale = new Vector3 (_scale.x * _magnification, _scale.y * _magnification, _scale.z);

			// The measured size is multiplied by the same 0.15 factor, so the spacing matches the
			// shrunken card.
			float _width = util_object.ImageWidth (_photo.GetComponent<Image> ()) * _magnification;
			float _height = util_object.ImageHeight (_photo.GetComponent<Image> ()) * _magnification;

			int _h = i / card_w_len;

			float pos_x = 0;
			// Rows run downward from y = 270. For a card height of 100, row 1 sits at -(100 + 20)
			// * 1 + 330 - 60 = 150.
			float pos_y = (_height + card_gap) * _h * -1 + card_stage_h/2 - 60;

			// Index modulo 3 picks the column: 0 goes left, 1 stays centred at x = 0, and 2 goes
			// right. For a width of 90 the columns land at -110, 0 and 110.
			switch (i % 3) {
			case 0:
				pos_x -= _width + padding_x;
				break;
			case 2:
				pos_x += _width + padding_x;
				break;
			}
			if (prm_object.VisibleFavoriteFlg) {
				// In the favorites view the whole grid moves right by 20, which leaves room for
				// the swap buttons on the left of the cards.
				pos_x += card_gap;
			}

			Vector3 _p = _photo.transform.localPosition;
			_photo.transform.localPosition = new Vector3 (pos_x, pos_y, _p.z);

			/*** 取得状況の確認 ***/
			bool _obtain = false;
			if (prm_object.VisibleFavoriteFlg) {
				// Favorites are shown as obtained without looking up ListObtainData.
				_obtain = true;
			} else {
				_obtain = CheckObtainPhoto (lv, i);
			}
			Color _color = _photo.GetComponent<Image> ().color;
			// Unobtained photos keep their colour but are drawn at half their alpha.
			float _alpha = _obtain ? _color.a : _color.a * 0.5f;
			_photo.GetComponent<Image> ().color = new Color (_color.r, _color.g, _color.b, _alpha);

			// Only obtained cards react to a press. Each closure captures the _photo declared
			// inside this iteration, so every card passes itself to DownPhoto.
			if (_obtain) {
				/*** イベントトリガーの登録 ***/
				_photo.AddComponent<EventTrigger> ();
				EventTrigger _et = _photo.GetComponent<EventTrigger> ();
				EventTrigger.Entry _entry = new EventTrigger.Entry ();
				_entry.eventID = EventTriggerType.PointerDown;
				_entry.callback.AddListener ((eventDate) => {
					DownPhoto (_photo);
				});
				_et.triggers.Add (_entry);
			} else {
				GameObject _lock = Instantiate(LockIcon, Vector3.zero, Quaternion.identity);
				_lock.transform.SetParent(this.transform, false);
				_lock.transform.localPosition = _photo.transform.localPosition;
				list_lock_icon.Add (_lock);
			}
			// Registering the card under its key lets DestroyPhotoList remove it, and its count
			// bounds NowSelectPhotoNum in the normal view.
			hash_arr_photo [key] = _photo;
			if (!prm_object.VisibleFavoriteFlg) {
				if (prm_object.HasListFavoriteData(key)) {
					GameObject _badge = Instantiate(FavoriteBadge, Vector3.zero, Quaternion.identity);
					_badge.transform.SetParent(this.transform, false);
					_badge.transform.localPosition = _photo.transform.localPosition;
					// The badge sits 40 units left of and 40 units above the card's centre.
					_badge.transform.localPosition = new Vector3(_photo.transform.localPosition.x - 40, _photo.transform.localPosition.y + 40, _photo.transform.localPosition.z);
					list_favorite_badge.Add(_badge);
				}
			}

			/*** お気に入りの入れ替えボタン ***/
			if (i != 0) {
				GameObject _exchange = null;
				float _exchange_x = 0;
				float _exchange_y = pos_y;
				if (prm_object.VisibleFavoriteFlg) {
					_exchange = Instantiate(FavoriteExchangeButton, Vector3.zero, Quaternion.identity);
					_exchange.transform.SetParent(this.transform, false);
					_exchange.name = "ex_" + i.ToString();
					// Centres the button in the gap to the card's left. For a width of 90 and a
					// gap of 20, that is pos_x - 55.
					_exchange_x = pos_x - ((_width / 2) + (padding_x / 2));
					Vector3 _ep = _exchange.transform.localPosition;
					_exchange.transform.localPosition = new Vector3 (_exchange_x, _exchange_y, _ep.z);

					_exchange.AddComponent<EventTrigger> ();
					EventTrigger _et = _exchange.GetComponent<EventTrigger> ();
					EventTrigger.Entry _entry = new EventTrigger.Entry ();
					_entry.eventID = EventTriggerType.PointerDown;
					_entry.callback.AddListener ((eventDate) => {
						DownFavoriteExchange (_exchange);
					});
					_et.triggers.Add (_entry);
					list_favorite_exchange.Add (_exchange);
				}
			}
		}
	}

	/// <summary>
	/// For the name "ex_3", the split yields "3" and the index 3 is passed to SwapListFavoriteData.
	/// The whole grid is then torn down and rebuilt to show the new order.
	/// </summary>
	void DownFavoriteExchange(GameObject _exchange) {
		Debug.Log ("EX");
		string[] _split = _exchange.name.Split ("_");
		int _index = int.Parse (_split [1]);
		prm_object.SwapListFavoriteData (_index);
		prm_object.RequestSe ("card_move");
		DestroyPhotoList (true);
	}

	/// <summary>
	/// Removes every grid object. When _f is true, it immediately lays out a fresh grid. Unity's
	/// Destroy takes effect at the end of the frame, so old and new objects exist together until
	/// then.
	/// </summary>
	public void DestroyPhotoList(bool _f) {
		foreach (string _key in hash_arr_photo.Keys) {
			Destroy ((GameObject)hash_arr_photo [_key]);
		}
		for (int _i = 0; _i < list_lock_icon.Count; _i++) {
			Destroy (list_lock_icon [_i]);
		}
		for (int _i = 0; _i < list_favorite_badge.Count; _i++) {
			Destroy (list_favorite_badge [_i]);
		}
		for (int _i = 0; _i < list_favorite_exchange.Count; _i++) {
			Destroy (list_favorite_exchange [_i]);
		}
		if (_f == true) {
			ArrangementPhotoList ();
		}
	}

	public void DownPhoto(GameObject _photo) {
		photo_zoom_id = _photo.name;
		if (prm_object.VisibleFavoriteFlg) {
			// In the favorites view the selection is the key's position in the favorites list. In
			// the normal view, "4_7" splits into "4" and "7", and 7 is used.
			now_select_photo_num = prm_object.ListFavoriteData.IndexOf (photo_zoom_id);
		} else {
			string[] _arr = photo_zoom_id.Split ("_");
			now_select_photo_num = int.Parse (_arr [1]);
		}
		CreateObtainPhoto ();
		prm_object.RequestSe ("card_move");
	}

	/// <summary>
	/// Reads the current NowSelectPhotoNum, so a caller stepping through photos sets that
	/// (wrapping) property first.
	/// </summary>
	public void MovePhoto() {
		if (prm_object.VisibleFavoriteFlg) {
			photo_zoom_id = prm_object.ListFavoriteData [NowSelectPhotoNum];
		} else {
			photo_zoom_id = NowAlbumLevel.ToString () + "_" + NowSelectPhotoNum.ToString();
		}
		CreateObtainPhoto ();
	}

	/// <summary>
	/// Replaces any existing enlarged copy. It resets the zoom step, picks the real photo or
	/// PhotoNotFound, attaches drag and drop handlers, and clears the grid without rebuilding it.
	/// </summary>
	void CreateObtainPhoto() {
		DestroyPhoto ();
		photo_zoom_flg = true;
		obtain_photo_zoom_cnt = 0;
		int key = 0;
		Hashtable ht = new Hashtable ();
		if (prm_object.VisibleFavoriteFlg) {
			now_obtain_photo_flg = true;
		} else {
			// Uses the same ten-per-level index as CheckObtainPhoto, so level 3, photo 7 reads
			// entry 37.
			key = NowAlbumLevel * 10 + NowSelectPhotoNum;
			ht = prm_object.ListObtainData [key];
			now_obtain_photo_flg = (bool)ht ["flg"];
		}
		if (!now_obtain_photo_flg) {
			obtain_photo = Instantiate (PhotoNotFound, Vector3.zero, Quaternion.identity);
		} else {
			obtain_photo = Instantiate ((GameObject)list_photo [photo_zoom_id], Vector3.zero, Quaternion.identity);
		}
		obtain_photo.transform.SetParent (this.transform, false);
		// The default scale is recorded before the 0.8 shrink below. At zoom step 0 the target is
		// that full scale, so the photo grows from 0.8 to 0.86 and then 0.902 over the first
		// frames.
		obtain_photo_default_scale = obtain_photo.transform.localScale;
		obtain_photo_default_position = obtain_photo.transform.localPosition;
		// Whether the shown photo is currently a favorite, exposed through PhotoZoomFavoriteFlg.
		photo_zoom_favorite_flg = prm_object.HasListFavoriteData (photo_zoom_id);
		Vector3 _scale = obtain_photo.transform.localScale;
		obtain_photo.transform.localScale = new Vector3 (_scale.x * 0.8f, _scale.y * 0.8f, _scale.z);

		// Clearing the flag makes the first Drag event on the new copy record fresh start points.
		drag_start_flg = false;
		drag_start_pos = Vector3.zero;

		/*** イベントトリガーの登録 ***/
		obtain_photo.AddComponent<EventTrigger> ();
		EventTrigger _et = obtain_photo.GetComponent<EventTrigger> ();
		EventTrigger.Entry _entry_drag = new EventTrigger.Entry ();
		_entry_drag.eventID = EventTriggerType.Drag;
		_entry_drag.callback.AddListener ((eventDate) => {
			DragObtainPhoto();
		});
		_et.triggers.Add (_entry_drag);
		EventTrigger.Entry _entry_drop = new EventTrigger.Entry ();
		_entry_drop.eventID = EventTriggerType.Drop;
		_entry_drop.callback.AddListener ((eventDate) => {
			DropObtainPhoto ();
		});
		_et.triggers.Add (_entry_drop);

		// Passing false leaves the grid empty while the photo is enlarged. ClosePhoto restores it.
		DestroyPhotoList (false);
	}

	void DragObtainPhoto() {
		// The screen pointer is converted into the canvas's local space through Camera.main, so
		// the offsets use the same units as localPosition.
		Vector3 _pos = Input.mousePosition;
		var _camera = Camera.main;
		var _localPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (
			album_canvas.GetComponent<RectTransform>(),
			_pos,
			_camera,
			out _localPos
		);
		if (drag_start_flg == false) {
			drag_start_flg = true;
			drag_start_pos = _localPos;
			drag_photo_pos = obtain_photo.transform.localPosition;
		}
		// If the drag started at (100, 50) with the photo at (0, 0), and the pointer is now at
		// (130, 20), the photo moves to (30, -30).
		float _diff_x = _localPos.x - drag_start_pos.x;
		float _diff_y = _localPos.y - drag_start_pos.y;
		obtain_photo.transform.localPosition = new Vector3 (drag_photo_pos.x + _diff_x, drag_photo_pos.y + _diff_y, drag_photo_pos.z);
	}

	void DropObtainPhoto() {
		Debug.Log ("DROP");
		// Clearing the flag makes the next drag start from wherever the photo now sits.
		drag_start_flg = false;
	}

	/// <summary>
	/// Advances the zoom step 0 → 1 → 2 → 0. The position snaps back to the one recorded at
	/// creation only on the wrap to 0, which undoes any dragging.
	/// </summary>
	public void DownObtainPhotoZoom() {
		obtain_photo_zoom_cnt++;
		if (obtain_photo_zoom_cnt > obtain_photo_zoom_lmt) {
			obtain_photo_zoom_cnt = 0;
			obtain_photo.transform.localPosition = obtain_photo_default_position;
		}
	}

	/// <summary>
	/// Each frame the scale closes 30% of the remaining gap to the target of default × 1, 1.3 or 2.
	/// Going from 1 toward 1.3, it reads 1.09, then 1.153.
	/// </summary>
	void MoveObtainPhotoZoom() {
		if (obtain_photo == null) {
			return;
		}
		Vector3 _s = obtain_photo.transform.localScale;
		float _x_s = _s.x;
		float _y_s = _s.y;
		float _p_x_s = obtain_photo_default_scale.x;
		float _p_y_s = obtain_photo_default_scale.y;
		float _offset = 0.3f;
		float _magnification = 1;
		switch (obtain_photo_zoom_cnt) {
		case 1:
			_magnification = 1.3f;
			_p_x_s = obtain_photo_default_scale.x * _magnification;
			_p_y_s = obtain_photo_default_scale.y * _magnification;
			break;
		case 2:
			_magnification = 2;
			_p_x_s = obtain_photo_default_scale.x * _magnification;
			_p_y_s = obtain_photo_default_scale.y * _magnification;
			break;
		}
		_x_s += (_p_x_s - _x_s) * _offset;
		_y_s += (_p_y_s - _y_s) * _offset;
		obtain_photo.transform.localScale = new Vector3 (_x_s, _y_s, _s.z);
	}

	/// <summary>
	/// Setting the field to null stops MoveObtainPhotoZoom and lets a second call return early.
	/// </summary>
	void DestroyPhoto() {
		if (obtain_photo == null) {
			return;
		}
		Destroy (obtain_photo);
		obtain_photo = null;
	}

	/// <summary>
	/// Shows or hides the grid cards by toggling their Image components, without destroying them.
	/// </summary>
	void VisiblePhotoList(bool _f) {
		foreach (string key in hash_arr_photo.Keys) {
			((GameObject)hash_arr_photo[key]).GetComponent<Image> ().enabled = _f;
		}
	}

	/// <summary>
	/// Does nothing when no photo is enlarged. Otherwise it removes the copy and rebuilds the grid
	/// for the current level or favorites.
	/// </summary>
	public void ClosePhoto() {
		if (photo_zoom_flg == false) {
			return;
		}
		photo_zoom_flg = false;
		DestroyPhoto ();
		DestroyPhotoList (true);
	}

	/// <summary>
	/// Wraps around with LevelLmt included: if LevelLmt is 9, 10 becomes 0 and -1 becomes 9. Every
	/// set also saves the level for the next Start. The setter needs prm_object, which Start
	/// assigns.
	/// </summary>
	public int NowAlbumLevel {
		set {
			now_album_level = value;
			if (now_album_level > prm_object.LevelLmt) {
				now_album_level = 0;
			}
			if (now_album_level < 0) {
				now_album_level = prm_object.LevelLmt;
			}
			PlayerPrefs.SetInt ("now_album_level", now_album_level);
		}
		get {
			return now_album_level;
		}
	}

	/// <summary>
	/// Clearing this from outside makes ClosePhoto return without removing the enlarged copy.
	/// </summary>
	public bool PhotoZoomFlg {
		set {
			photo_zoom_flg = value;
		}
		get {
			return photo_zoom_flg;
		}
	}

	public string PhotoZoomId {
		get {
			return photo_zoom_id;
		}
	}

	/// <summary>
	/// Wraps around the count of favorites, or around the number of cards in hash_arr_photo. That
	/// table is not cleared when the enlarged photo destroys the grid, so with 9 cards, 9 becomes 0
	/// and -1 becomes 8.
	/// </summary>
	public int NowSelectPhotoNum {
		set {
			now_select_photo_num = value;
			if (prm_object.VisibleFavoriteFlg) {
				if (now_select_photo_num > prm_object.CountListFavoriteData () - 1) {
					now_select_photo_num = 0;
				}
				if (now_select_photo_num < 0) {
					now_select_photo_num = prm_object.CountListFavoriteData () - 1;
				}
			} else {
				if (now_select_photo_num > hash_arr_photo.Count - 1) {
					now_select_photo_num = 0;
				}
				if (now_select_photo_num < 0) {
					now_select_photo_num = hash_arr_photo.Count - 1;
				}
			}
		}
		get {
			return now_select_photo_num;
		}
	}

	public int ObtainPhotoZoomCnt {
		get {
			return obtain_photo_zoom_cnt;
		}
	}

	/// <summary>
	/// Set by CreateObtainPhoto, and always true in the favorites view.
	/// </summary>
	public bool NowObtaionPhotoFlg {
		get {
			return now_obtain_photo_flg;
		}
	}

	/// <summary>
	/// Initialised by CreateObtainPhoto from HasListFavoriteData. The setter lets callers keep it
	/// in step after changing the favorites.
	/// </summary>
	public bool PhotoZoomFavoriteFlg {
		set {
			photo_zoom_favorite_flg = value;
		}
		get {
			return photo_zoom_favorite_flg;
		}
	}

	/// <summary>
	/// Registers 100 keys, levels 0–9 by photo 0–9. The format must match the keys built in
	/// ArrangementPhotoList and MovePhoto and the entries in ListFavoriteData.
	/// </summary>
	void InitPhotoHashtable() {
		list_photo = new Hashtable ();
		list_photo ["0_0"] = Photo_0_0;
		list_photo ["0_1"] = Photo_0_1;
		list_photo ["0_2"] = Photo_0_2;
		list_photo ["0_3"] = Photo_0_3;
		list_photo ["0_4"] = Photo_0_4;
		list_photo ["0_5"] = Photo_0_5;
		list_photo ["0_6"] = Photo_0_6;
		list_photo ["0_7"] = Photo_0_7;
		list_photo ["0_8"] = Photo_0_8;
		list_photo ["0_9"] = Photo_0_9;
		list_photo ["1_0"] = Photo_1_0;
		list_photo ["1_1"] = Photo_1_1;
		list_photo ["1_2"] = Photo_1_2;
		list_photo ["1_3"] = Photo_1_3;
		list_photo ["1_4"] = Photo_1_4;
		list_photo ["1_5"] = Photo_1_5;
		list_photo ["1_6"] = Photo_1_6;
		list_photo ["1_7"] = Photo_1_7;
		list_photo ["1_8"] = Photo_1_8;
		list_photo ["1_9"] = Photo_1_9;
		list_photo ["2_0"] = Photo_2_0;
		list_photo ["2_1"] = Photo_2_1;
		list_photo ["2_2"] = Photo_2_2;
		list_photo ["2_3"] = Photo_2_3;
		list_photo ["2_4"] = Photo_2_4;
		list_photo ["2_5"] = Photo_2_5;
		list_photo ["2_6"] = Photo_2_6;
		list_photo ["2_7"] = Photo_2_7;
		list_photo ["2_8"] = Photo_2_8;
		list_photo ["2_9"] = Photo_2_9;
		list_photo ["3_0"] = Photo_3_0;
		list_photo ["3_1"] = Photo_3_1;
		list_photo ["3_2"] = Photo_3_2;
		list_photo ["3_3"] = Photo_3_3;
		list_photo ["3_4"] = Photo_3_4;
		list_photo ["3_5"] = Photo_3_5;
		list_photo ["3_6"] = Photo_3_6;
		list_photo ["3_7"] = Photo_3_7;
		list_photo ["3_8"] = Photo_3_8;
		list_photo ["3_9"] = Photo_3_9;
		list_photo ["4_0"] = Photo_4_0;
		list_photo ["4_1"] = Photo_4_1;
		list_photo ["4_2"] = Photo_4_2;
		list_photo ["4_3"] = Photo_4_3;
		list_photo ["4_4"] = Photo_4_4;
		list_photo ["4_5"] = Photo_4_5;
		list_photo ["4_6"] = Photo_4_6;
		list_photo ["4_7"] = Photo_4_7;
		list_photo ["4_8"] = Photo_4_8;
		list_photo ["4_9"] = Photo_4_9;
		list_photo ["5_0"] = Photo_5_0;
		list_photo ["5_1"] = Photo_5_1;
		list_photo ["5_2"] = Photo_5_2;
		list_photo ["5_3"] = Photo_5_3;
		list_photo ["5_4"] = Photo_5_4;
		list_photo ["5_5"] = Photo_5_5;
		list_photo ["5_6"] = Photo_5_6;
		list_photo ["5_7"] = Photo_5_7;
		list_photo ["5_8"] = Photo_5_8;
		list_photo ["5_9"] = Photo_5_9;
		list_photo ["6_0"] = Photo_6_0;
		list_photo ["6_1"] = Photo_6_1;
		list_photo ["6_2"] = Photo_6_2;
		list_photo ["6_3"] = Photo_6_3;
		list_photo ["6_4"] = Photo_6_4;
		list_photo ["6_5"] = Photo_6_5;
		list_photo ["6_6"] = Photo_6_6;
		list_photo ["6_7"] = Photo_6_7;
		list_photo ["6_8"] = Photo_6_8;
		list_photo ["6_9"] = Photo_6_9;
		list_photo ["7_0"] = Photo_7_0;
		list_photo ["7_1"] = Photo_7_1;
		list_photo ["7_2"] = Photo_7_2;
		list_photo ["7_3"] = Photo_7_3;
		list_photo ["7_4"] = Photo_7_4;
		list_photo ["7_5"] = Photo_7_5;
		list_photo ["7_6"] = Photo_7_6;
		list_photo ["7_7"] = Photo_7_7;
		list_photo ["7_8"] = Photo_7_8;
		list_photo ["7_9"] = Photo_7_9;
		list_photo ["8_0"] = Photo_8_0;
		list_photo ["8_1"] = Photo_8_1;
		list_photo ["8_2"] = Photo_8_2;
		list_photo ["8_3"] = Photo_8_3;
		list_photo ["8_4"] = Photo_8_4;
		list_photo ["8_5"] = Photo_8_5;
		list_photo ["8_6"] = Photo_8_6;
		list_photo ["8_7"] = Photo_8_7;
		list_photo ["8_8"] = Photo_8_8;
		list_photo ["8_9"] = Photo_8_9;
		list_photo ["9_0"] = Photo_9_0;
		list_photo ["9_1"] = Photo_9_1;
		list_photo ["9_2"] = Photo_9_2;
		list_photo ["9_3"] = Photo_9_3;
		list_photo ["9_4"] = Photo_9_4;
		list_photo ["9_5"] = Photo_9_5;
		list_photo ["9_6"] = Photo_9_6;
		list_photo ["9_7"] = Photo_9_7;
		list_photo ["9_8"] = Photo_9_8;
		list_photo ["9_9"] = Photo_9_9;
	}
}
