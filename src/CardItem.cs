/*
 * Fills a leaderboard card from a leaderboardVO given to InitData: name, star and point totals, a
 * picture loaded through _loader, a country flag, a highlight for the current player and a rank
 * badge. Awake caches the starting colours of both background sprites so that setItemMe can switch
 * between them. InitData must run before the rank, name and data getters, which read _vo.
 */
using UnityEngine;

public class CardItem : TableItem
{
    [SerializeField]
    public UISprite cardBack;
    [SerializeField]
    public UISprite cardMe;
    [SerializeField]
    public UISprite countrySprite;
    [SerializeField]
    public UILabel nameLabel;
    [SerializeField]
    public UILabel starNumber;
    [SerializeField]
    public UILabel pointNumber;
    [SerializeField]
    public UILabel crownLabel;
    [SerializeField]
    public UILabel number2Label;
    [SerializeField]
    public GameObject crown;
    [SerializeField]
    public GameObject number1;
    [SerializeField]
    public GameObject number2;
    [SerializeField]
    public GameObject country;
    [SerializeField]
    public NGUITextureLoader _loader;

    private Color cardBackColor;
    private Color cardMeColor;

    /// <summary>
    /// Static, so shared by every card: setItemMe sets HaveMe and stores the current player's rank
    /// in WhereMe when a card shows that player.
    /// </summary>
    public static bool HaveMe;
    public static int WhereMe;
    public leaderboardVO _vo;
    void Awake()
    {	
        cardBackColor = cardBack.color;
        cardMeColor = cardMe.color;
    }
    public override void InitData(object vo)
    {
        _vo = vo as leaderboardVO;
        nameLabel.text = _vo.name;
        // Zero stars shows "--" for both stars and points, whatever totalPoints holds.
        if (_vo.totalStars == 0)
        {
            starNumber.text = "--";
            pointNumber.text = "--";
        }
        else
        {

            starNumber.text = _vo.totalStars.ToString();
            pointNumber.text = _vo.totalPoints.ToString();
        }
        _loader.Load(_vo.pic, true);
        setCountry();
        setItemMe();
        setIcon(_vo.rank);


    }


    public void setItemMe()
    {
        // The card counts as the player's when its uid matches and the Facebook session is valid,
        // or when isMe is set. Its name is then shown as "me".
        if ((_vo.uid == PlayerData.UserId && FBProxy.inst.isSessionValid)
            || _vo.isMe)
        {
            cardBack.color = cardMeColor;
            nameLabel.text = "me";
            HaveMe = true;
            WhereMe = _vo.rank;
        }
        else
        {
            cardBack.color = cardBackColor;
        }
    }
    public void setCountry()
    {
        if (string.IsNullOrEmpty(_vo.country))
        {
            country.SetActive(false);
        }
        else
        {
            country.SetActive(true);
            countrySprite.spriteName = _vo.country;
        }
    }
    public void setIcon(int rank)
    {
        // Rank 1 shows the crown. Ranks up to 50, including zero or negative ones, show number2
        // with the numeral, so rank 37 gives "37". Above 50 only number1 shows, with no text set.
        if (rank == 1)
        {
            number1.SetActive(false);
            number2.SetActive(false);
            crown.SetActive(true);
            crownLabel.text = rank.ToString();
        }
        else if (rank <= 50)
        {
            crown.SetActive(false);
            number1.SetActive(false);
            number2.SetActive(true);
            number2Label.text = rank.ToString();
        }
        else
        {
            crown.SetActive(false);
            number1.SetActive(true);
            number2.SetActive(false);
        }
    }

    public int rank
    {
        get
        {
            return _vo.rank;
        }
    }

    public string name
    {
        get
        {
            return _vo.name;
        }
    }

    public override object data
    {
        get
        {
            return _vo;
        }
    }
}
