/*
 * Runs one round of a pair-matching card game. Start finds the shared PrmObject and the other
 * controllers, loads saved obtain and level data, and InitGame builds twenty face-down cards whose
 * pair ids are shuffled. Each frame, Update slides the cards one by one into a grid and rebuilds
 * the round when PrmObject.InitGameFlg is raised. A pointer-down on a card back goes through
 * DownCardBack, which turns up a face and, on the second card, calls MatchSelectCards; timed
 * Invoke callbacks then remove the pair or the faces and check for game over. Flags, counters and
 * the timer live on PrmObject and are shared with the other controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardController : MonoBehaviour
{
    private PrmObject prm_object;
    private UtilObject util_object;
    private ObtainController obtain_controller;

    public GameObject CardBack;
    public GameObject CardFrontNum0;
    public GameObject CardFrontNum1;
    public GameObject CardFrontNum2;
    public GameObject CardFrontNum3;
    public GameObject CardFrontNum4;
    public GameObject CardFrontNum5;
    public GameObject CardFrontNum6;
    public GameObject CardFrontNum7;
    public GameObject CardFrontNum8;
    public GameObject CardFrontNum9;

    /// <summary>
    /// These are starting values only: InitGame overwrites the stage width and height from the
    /// first card image's size, so the grid follows the sprite size.
    /// </summary>
    private int card_stage_w = 460;
    private int card_stage_h = 660;
    private int card_gap = 10;
    /// <summary>
    /// Columns and rows used by the grid maths; with twenty cards the row index i / card_w_len runs
    /// 0 to 4, giving five rows of four.
    /// </summary>
    private int card_w_len = 4;
    private int card_h_len = 4;
    /// <summary>
    /// Index of the card that InitCardBackPosition is sliding now; it moves up by one each time a
    /// card reaches its slot.
    /// </summary>
    private int card_back_pos_cnt = 0;

    /// <summary>
    /// Card backs indexed by the number in their "cd_N" name; a matched pair's entries become null,
    /// so the other indices stay stable.
    /// </summary>
    private List<GameObject> list_card_back;
    private List<Vector3> list_card_back_pos;
    private List<GameObject> list_card_front;
    /// <summary>
    /// Pair id for each back index, in the same order as list_card_back once shuffled; two indices
    /// holding the same id form a pair.
    /// </summary>
    private List<string> list_card_front_id;
    private int card_back_lmt;
    private float card_back_size_w;
    private float card_back_size_h;
    private int down_card_lmt;
    /// <summary>
    /// Back indices and pair ids of the cards turned up in the current attempt, at most
    /// down_card_lmt (two) of each.
    /// </summary>
    private List<int> list_select_card_back;
    private List<string> list_select_card_front;
    private UiController ui_controller;

    // Start is called before the first frame update
    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
        obtain_controller = GameObject.Find("ObtainCanvas").GetComponent<ObtainController>();
        ui_controller = GameObject.Find("UiCanvas").GetComponent<UiController>();

        card_back_lmt = 20;
        down_card_lmt = 2;

        // Saved data is loaded before InitGame builds the first round.
        prm_object.LoadObtainData();
        prm_object.LoadLevelData();

        InitGame();
    }

    // Update is called once per frame
    void Update()
    {
        // A restart request is consumed here, so each raise of the flag rebuilds the round once.
        if(prm_object.InitGameFlg)
        {
            prm_object.InitGameFlg = false;
            DestroyAllCards();
        }

        InitCardBackPosition();
    }

    private void InitCardBackPosition()
    {
        // Nothing moves until all card_back_lmt backs exist and only while CardBackPosFlg is set;
        // InitGame sets that flag and the last card to arrive clears it.
        if(list_card_back.Count < card_back_lmt)
        {
            return;
        }
        if(prm_object.CardBackPosFlg == false)
        {
            return;
        }
        GameObject card_back = list_card_back[card_back_pos_cnt];
        Vector3 pos_to = list_card_back_pos[card_back_pos_cnt];

        Vector3 card_pos_local = card_back.transform.localPosition;

        float pos_next_x = card_pos_local.x;
        float pos_next_y = card_pos_local.y;

        // Each frame the card covers 90% of its remaining distance, an ease-out: starting 500
        // units below its slot it is 50 away after one frame, 5 after two, and 0.005 after five,
        // when it snaps into place.
        float pos_spd = 0.9f;
        pos_next_x += (pos_to.x - pos_next_x) * pos_spd;
        pos_next_y += (pos_to.y - pos_next_y) * pos_spd;

        // Only y is tested because each card is created at its target x and slides straight up.
        if(Mathf.Abs((pos_to.y - pos_next_y)) < 0.01f)
        {
            pos_next_x = pos_to.x;
            pos_next_y = pos_to.y;
            card_back_pos_cnt++;
            prm_object.RequestSe("card_move");

            // After the last card lands, DownCardBack stops rejecting taps, since it refuses them
            // while CardBackPosFlg is set, and the level-start UI is removed.
            if(card_back_pos_cnt >= card_back_lmt)
            {
                prm_object.CardBackPosFlg = false;
                ui_controller.DestroyLevelStart();
            }
        }

        card_back.transform.localPosition = new Vector3(pos_next_x, pos_next_y, card_pos_local.z);
    }

    /// <summary>
    /// Builds a fresh round with new lists, reset flags and timer, and twenty backs parked at y =
    /// -StageH with their grid targets recorded. Their pair ids are then shuffled.
    /// </summary>
    private void InitGame()
    {
        Debug.Log("INIT GAME");

        list_card_back = new List<GameObject>();
        list_card_back_pos = new List<Vector3>();
        list_card_front = new List<GameObject>();
        list_card_front_id = new List<string>();
        list_select_card_back = new List<int>();
        list_select_card_front = new List<string>();

        prm_object.CardSelectFlg = true;
        card_back_pos_cnt = 0;

        prm_object.CardBackPosFlg = true;
        prm_object.UpdateObtainFlg = false;
        prm_object.UpdateLevelFlg = false;
        prm_object.RemainingTimeSec = prm_object.RemainingTimeMax;

        ui_controller.CreateLevelStart();

        // The sizes with gap come from the first instantiated back and are reused for every later
        // one, so all cards are taken to share that image size.
        int card_back_size_w_gap = 0;
        int card_back_size_h_gap = 0;

        int num_hash_cnt = 0;

        for(int i = 0;i < card_back_lmt;i++)
        {
            var card_back = Instantiate(CardBack, Vector3.zero, Quaternion.identity);
            card_back.transform.SetParent(this.transform,false);

            if(i == 0)
            {
                card_back_size_w = util_object.ImageWidth(card_back.GetComponent<UnityEngine.UI.Image>());
                card_back_size_h = util_object.ImageHeight(card_back.GetComponent<UnityEngine.UI.Image>());

                card_back_size_w_gap = (int)card_back_size_w + card_gap;
                card_back_size_h_gap = (int)card_back_size_h + card_gap;

                card_stage_w = (int)card_back_size_w * card_w_len + card_gap * (card_w_len - 1);
                card_stage_h = (int)card_back_size_h * card_h_len + card_gap * (card_h_len - 1);
            }

            // Example with a 100 by 140 image and StageW 800: the stage width is 4*100+30 = 430,
            // so column 0 lands at x = 0-400+185+50 = -165 and column 3 at 330-400+185+50 = 165,
            // centring the four columns on x = 0; row r sits at y = stage_h/2 - r*150 - 30.
            int i_mod = i % card_h_len;
            int i_div = i / card_w_len;

            int card_pos_x = card_back_size_w_gap * i_mod - util_object.StageW / 2;
            int card_pos_y = card_back_size_h_gap * i_div * -1 + card_stage_h / 2;

            card_pos_x += (util_object.StageW - card_stage_w) / 2 + (int)card_back_size_w / 2;
            card_pos_y -= card_gap * 3;

            Vector3 card_pos_local = card_back.transform.localPosition;
            // The slot target is stored by index, while the card itself starts StageH below, so
            // InitCardBackPosition slides it up into this slot.
            list_card_back_pos.Add(new Vector3(card_pos_x,card_pos_y,card_pos_local.z));

            card_back.transform.localPosition = new Vector3(card_pos_x,-util_object.StageH,card_pos_local.z);
            // The "cd_N" name carries the index that DownCardBack parses back out.
            card_back.name = "cd_" + i.ToString();

            card_back.AddComponent<EventTrigger>();
            EventTrigger event_trigger = card_back.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            // card_back is declared inside the loop body, so each lambda captures its own card and
            // reports that card's name.
            entry.callback.AddListener((eventDate) => {this.DownCardBack(card_back.name);});
            event_trigger.triggers.Add(entry);

            list_card_back.Add(card_back);
            
            // num_hash_cnt goes up after every odd i, so ids come out in pairs: i 0 and 1 get
            // "cf_0", 2 and 3 get "cf_1", up to 18 and 19 with "cf_9", matching the ten
            // CardFrontNum prefabs.
            string card_front_id = "cf_" + num_hash_cnt.ToString();
            list_card_front_id.Add(card_front_id);
            if(i % 2 == 1)
            {
                num_hash_cnt++;
            }
        }

        // Shuffling after the backs are placed deals the pairs to random slots; a back's face is
        // list_card_front_id at its index.
        list_card_front_id = util_object.ShuffleList(list_card_front_id);

        // One obtain per pair, so ten with twenty cards.
        prm_object.ObtainLmt = card_back_lmt / 2;
        prm_object.ObtainCnt = 0;
        prm_object.InitSelectLeftCnt();
    }

    /// <summary>
    /// Restart path: destroys the remaining backs (matched ones are already null) and any turned
    /// faces, resets the counters, then InitGame replaces every list.
    /// </summary>
    private void DestroyAllCards()
    {
        Debug.Log("DESTROY ALL");
        for(int i = 0;i < card_back_lmt;i++)
        {
            if(list_card_back[i] != null)
            {
                Destroy(list_card_back[i]);
                list_card_back[i] = null;
            }
        }

        DestroySelectCardFront();

        prm_object.ObtainCnt = 0;
        prm_object.SelectLeftCnt = prm_object.SelectLeftMax;

        InitGame();
    }

    private void DownCardBack(string _name)
    {
        // Taps are ignored while a previous pair is being resolved, when no attempts remain, while
        // cards are still sliding in, and while a retry or next-game state is active.
        if(prm_object.CardSelectFlg == false)
        {
            return;
        }
        if(prm_object.SelectLeftCnt <= 0)
        {
            return;
        }
        if(prm_object.CardBackPosFlg == true)
        {
            return;
        }
        if(prm_object.RetryGameFlg == true)
        {
            return;
        }
        if(prm_object.NextGameFlg == true)
        {
            return;
        }

        // A name such as "cd_7" splits to "7", the back index.
        int num = int.Parse(_name.Split("_")[1]);

        // Tapping the card already turned up again is ignored. The turn sound plays here only for
        // the first card; for the second it plays only on a miss.
        if(list_select_card_back.Count == 1)
        {
            if(list_select_card_back[0] == num)
            {
                Debug.Log("NG");
                return;
            }
        }
        else if(list_select_card_back.Count == 0)
        {
            prm_object.RequestSe("card_turn");
        }

        list_select_card_back.Add(num);
        list_select_card_front.Add(list_card_front_id[num]);
        CreateCardFront(num);

        // With one card up, wait for the second.
        if(list_select_card_front.Count < down_card_lmt)
        {
            return;
        }

        // A pair matches when both turned cards carry the same pair id string.
        if(list_select_card_front[0] == list_select_card_front[1])
        {
            MatchSelectCards(true);
            return;
        }

        MatchSelectCards(false);
        prm_object.RequestSe("card_turn");
    }

    /// <summary>
    /// Locks selection, then schedules the outcome through Invoke by method name, so those methods
    /// must keep their names. A match shows the photo for 2 s before both backs go; a miss spends
    /// one attempt, plays a fault sound at 0.5 s and removes the faces at 1 s.
    /// </summary>
    private void MatchSelectCards(bool _f)
    {
        prm_object.CardSelectFlg = false;
        if(_f == true)
        {
            obtain_controller.CreateObtainPhoto(list_select_card_front[0]);
            Invoke("DestroySelectCardBack",2f);
        }
        else
        {
            prm_object.SelectLeftCnt--;
            Invoke("DestroySelectCardFrontNext",1f);
            Invoke("InvokeSePhotoFault",0.5f);
        }
    }
    private void InvokeSePhotoFault()
    {
        prm_object.RequestSe("photo_fault");
    }

    /// <summary>
    /// Runs 2 s after a match: removes both backs for good and nulls their slots, then clears the
    /// faces the same way a miss does.
    /// </summary>
    private void DestroySelectCardBack()
    {
        for(int i = 0;i < list_select_card_back.Count;i++)
        {
            int num = list_select_card_back[i];
            GameObject card_back = list_card_back[num];
            // Detaching first takes the card out of this object's children at once, since Destroy
            // only takes effect later in the frame.
            card_back.transform.SetParent(null);

            Destroy(card_back.gameObject);

            list_card_back[num] = null;
        }
    
        DestroySelectCardFrontNext();
    }

    /// <summary>
    /// The entries are nulled, but InitSelectCard or InitGame replaces the list itself afterwards.
    /// </summary>
    private void DestroySelectCardFront()
    {
        for(int i = 0;i < list_card_front.Count;i++)
        {
            Destroy(list_card_front[i]);
            list_card_front[i] = null;
        }
    }

    /// <summary>
    /// Ends an attempt by clearing the faces, reopening selection and hiding the photo. It then
    /// reports game over when no attempts are left or time has run out, unless a next-game state is
    /// already set; attempts are checked first, so if both hit zero the message is "gameover".
    /// </summary>
    private void DestroySelectCardFrontNext()
    {
        DestroySelectCardFront();
        InitSelectCard();

        if(prm_object.NextGameFlg == true)
        {
            return;
        }

        if(prm_object.SelectLeftCnt <= 0)
        {
            prm_object.RetryGameFlg = true;
            ui_controller.CreateMsgGameover("gameover");
            return;
        }

        if(prm_object.RemainingTimeSec <= 0f)
        {
            prm_object.RetryGameFlg = true;
            ui_controller.CreateMsgGameover("timeover");
        }
    }

    /// <summary>
    /// Fresh lists mean the next tap starts a new attempt with nothing selected.
    /// </summary>
    private void InitSelectCard()
    {
        list_card_front = new List<GameObject>();
        list_select_card_back = new List<int>();
        list_select_card_front = new List<string>();

        prm_object.CardSelectFlg = true;
        
        obtain_controller.DestroyObtainPhoto();
    }

    /// <summary>
    /// Places the face prefab for the back's pair id at the back's local position; the id has to be
    /// one of "cf_0" to "cf_9".
    /// </summary>
    private void CreateCardFront(int _num)
    {
        var card_back = list_card_back[_num];
        GameObject card = null;
        switch(list_card_front_id[_num])
        {
            case "cf_0":
                card = Instantiate(CardFrontNum0, Vector3.zero, Quaternion.identity);
                break;
            case "cf_1":
                card = Instantiate(CardFrontNum1, Vector3.zero, Quaternion.identity);
                break;
            case "cf_2":
                card = Instantiate(CardFrontNum2, Vector3.zero, Quaternion.identity);
                break;
            case "cf_3":
                card = Instantiate(CardFrontNum3, Vector3.zero, Quaternion.identity);
                break;
            case "cf_4":
                card = Instantiate(CardFrontNum4, Vector3.zero, Quaternion.identity);
                break;
            case "cf_5":
                card = Instantiate(CardFrontNum5, Vector3.zero, Quaternion.identity);
                break;
            case "cf_6":
                card = Instantiate(CardFrontNum6, Vector3.zero, Quaternion.identity);
                break;
            case "cf_7":
                card = Instantiate(CardFrontNum7, Vector3.zero, Quaternion.identity);
                break;
            case "cf_8":
                card = Instantiate(CardFrontNum8, Vector3.zero, Quaternion.identity);
                break;
            case "cf_9":
                card = Instantiate(CardFrontNum9, Vector3.zero, Quaternion.identity);
                break;
        }

        // The face is added after the back under the same parent, so it draws over the back in the
        // UI.
        card.transform.SetParent(this.transform,false);
        card.transform.localPosition = card_back.transform.localPosition;

        list_card_front.Add(card);
    }
}
