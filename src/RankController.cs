/*
 * Shows a paged leaderboard that is fetched through FJSocket. OnEnable asks for the first page.
 * Update polls the socket's receiveRank flag and hands each reply to FillLabel, which copies
 * scoreData into the row labels. PrePage and NextPage ask for other pages, and OnDisable stops the
 * socket. The last element of scoreData always goes into the extra bottom row as the player's own
 * standing.
 */
using UnityEngine;

public class RankController : MonoBehaviour {

    public GameObject panel_menu;
    public GameObject panel_rank;

    /// <summary>
    /// Used both as the number of rows asked for per page and as the highest page number, so pages
    /// begin at rows 1, 11, ... 91.
    /// </summary>
    private const int totalPage = 10;
    private ushort curPage = 1;
    private const ushort RankCount = 10;

    public GameObject[] lines;

    public BoxCollider leftBn;
    public BoxCollider rightBn;

    private UILabel[] ranks;
    private UILabel[] names;
    private UILabel[] scores;
    private UISprite[] heads;

    private ushort gameMode = 1;

    /// <summary>
    /// Per instance, so every loaded rank panel builds its own label arrays once.
    /// </summary>
    private bool inited = false;

    void Awake()
    {
        if (!inited)
        {
            Init();    
        }
    }

    void OnEnable()
    {
        if (!inited)
        {
            Init();    
        }

        // Without network both page buttons are disabled, so no page request can be sent, and the
        // rows keep whatever they showed last.
        if (!PlayerData.Instance.networkReachable)
        {

            Debug.Log("未连接网络，无法显示排行榜!");
            PlayerData.Instance.ShowToast("未连接网络，无法显示排行榜!");
            leftBn.enabled = false;
            rightBn.enabled= false;

            return;
        }

        gameMode = 1;

        leftBn.enabled = true;
        rightBn.enabled = true;

        // Each enable restarts at page 1 of mode 1 and asks for rows 1 to 10.
        FJSocket.Instance.SendRank(1, totalPage, gameMode);
        curPage = 1;
    }

    void OnDisable()
    {
        // Stops the socket whenever this component is disabled.
        FJSocket.Instance.StopAndClose();
    }

    private void Init()
    {
        inited = true;

        ranks = new UILabel[lines.Length];
        names = new UILabel[lines.Length];
        scores = new UILabel[lines.Length];
        heads = new UISprite[lines.Length];

        for (int i = 0; i < lines.Length; i++)
        {
            Transform trans = lines[i].transform;
            ranks[i] = trans.FindChild("No").GetComponent<UILabel>();
            names[i] = trans.FindChild("Name").GetComponent<UILabel>();
            scores[i] = trans.FindChild("Score").GetComponent<UILabel>();
            heads[i] = trans.FindChild("Sprite1").GetComponent<UISprite>();
        }
    }

    void Update()
    {
        if (FJSocket.Instance.receiveRank)
        {

            // The flag is cleared before filling, so each reply fills the rows only once.
            FJSocket.Instance.receiveRank = false;

            FillLabel();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    private void FillLabel()
    {

        // The final element of lines is kept for the player's own row, so only lines.Length-1 rows
        // take ranked entries.
        for (int i = 0; i < lines.Length-1; i++)
        {

            // scoreData holds the page entries followed by the player's entry, so its last element
            // is left out here. With 4 elements, rows 0-2 are filled and every later row is
            // blanked with its head icon hidden.
            if (i < FJSocket.Instance.scoreData.Count - 1)
            {
                

                ranks[i].text = FJSocket.Instance.scoreData[i].no.ToString();
                names[i].text = FJSocket.Instance.scoreData[i].name.ToString();
                scores[i].text = FJSocket.Instance.scoreData[i].score.ToString();
                    heads[i].gameObject.SetActive(true);
                    int index =(int) FJSocket.Instance.scoreData[i].planeType;
                    heads[i].spriteName = GeniusDescription.planeNames[index];
            }
            else
            {
                ranks[i].text = string.Empty;
                names[i].text = string.Empty;
                scores[i].text = string.Empty;
                heads[i].gameObject.SetActive(false);

            }
        }

        //额外一行显示自己
        names[lines.Length - 1].text = PlayerData.Instance.productName;
        // The name comes from local PlayerData, while the rank, score and plane icon come from the
        // last scoreData element.
        ranks[lines.Length - 1].text = FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count - 1].no.ToString();
        scores[lines.Length - 1].text = FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count - 1].score.ToString();
        Debug.Log("index="+FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count - 1].planeType);


       heads[lines.Length - 1].spriteName = GeniusDescription.planeNames[ (int)FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count - 1].planeType];

    }

    public void Back()
    {

        panel_rank.SetActive(false);
        panel_menu.SetActive(true);
    }

    public void PrePage()
    {

        if (curPage > 1)
        {
            curPage --;
            // curPage is lowered first, so going from page 3 to page 2 asks from row 10*(2-1)+1 =
            // 11.
            ushort startNo = (ushort)(totalPage * (curPage - 1) + 1);
            FJSocket.Instance.SendRank(startNo, totalPage, gameMode);
        }

        Debug.Log("curPage=" + curPage);

    }

    public void NextPage()
    {

        if (curPage < totalPage  )
        {
            // Computed before curPage rises, so going from page 1 to page 2 asks from row 10*1+1 =
            // 11. Both directions therefore map page p to row 10*(p-1)+1.
            ushort startNo = (ushort)(totalPage * curPage + 1);

            FJSocket.Instance.SendRank(startNo, totalPage, gameMode);
            curPage++;
        }

        Debug.Log("curPage=" + curPage);

    }

}
