/*
 * Message-box view for the consecutive-visit bonus. InitializeView takes the day and header text
 * from the message's FiveDays initializer, SetInfo lays out one container per day with that day's
 * configured bonus icon, and the two share buttons post a localized text describing the current
 * day's bonus. A static field holds the first instance woken, and later ones destroy their own
 * game object in Awake. Closing forces the message result before the view is destroyed.
 */
using System;
using System.Text;

using UnityEngine;

[Serializable]
public class BonusContainer
{
	public Transform iconPivot;
	public GameObject dim;
	public GameObject highlight;
}

public class FiveDaysView : MonoBehaviour, IMessageBoxView
{
	public BonusContainer[] containers;
	public SpriteText headerText;
	
	/// <summary>
	/// Set by the first view to wake; SetInfo reads the containers through it rather than through
	/// this.
	/// </summary>
	private static FiveDaysView instance = null;
	private MessageBox message;

	private int BonusDay { get; set; }

	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// The result is set before Close so the closed message carries ForceClosed; the view's object
	/// is then destroyed and the click sound played.
	/// </summary>
	public void CloseView()
	{
		message.Result = DialogResult.ForceClosed;
		message.Close();
		
		Destroy(gameObject);
		
		SoundPlayer.PlaySound("ButtonClick");
	}
	
	public void FacebookShare()
	{
		string text = CreateShareMessage();

		FacebookUtility.PostMessageWithLinkAndImage( text, "https://cdn.example/share/five-days.png" );
		
		SoundPlayer.PlaySound("ButtonClick");
	}

	public void TwitterShare()
	{
		string text = CreateShareMessage();

		TwitterUtility.PostMessage( text );
		
		SoundPlayer.PlaySound("ButtonClick");
	}

	/// <summary>
	/// The localized template takes the day string as {0} and the bonus, an item name or a Money
	/// value, as {1}; a bonus type other than the three handled gives an empty message.
	/// </summary>
	private string CreateShareMessage()
	{
		string result = LocalizedData.GetString( "Code.FiveDaysView.PlayingInARow" );

		// Bonuses are keyed by the day number as text, so day 3 looks up "3".
		BonusConfig bonus = Game.Configuration.VisitBonusesConfig.Bonuses[this.BonusDay.ToString()];
		
		if( bonus.Type == BonusConfigurationType.Item )
		{
			Item item = ItemsFactory.GetItemByID( (string)bonus.Content );

			return string.Format( result, this.BonusDay.ToDaysString(), item.Name );
		}
		else if( bonus.Type == BonusConfigurationType.RealMoney )
		{
			// Real-money bonuses fill the first Money argument and virtual-money bonuses the
			// second.
			Money money = new Money( (int)bonus.Content, 0 );
			return string.Format( result, this.BonusDay.ToDaysString(), money );
		}
		else if( bonus.Type == BonusConfigurationType.VirtualMoney )
		{
			Money money = new Money( 0, (int)bonus.Content );
			return string.Format( result, this.BonusDay.ToDaysString(), money );
		}

		return string.Empty;
	}

	/// <summary>
	/// For each container index i, the config entry for day i+1 supplies the icon: item bonuses
	/// load a prefab from Items/ named by the content, while money bonuses load a diamond or coin
	/// prefab and write the amount into its first child's SpriteText.
	/// </summary>
	private void SetInfo(int day, string text)
	{
		BonusDay = day;
		headerText.Text = text;
		
		for(int i = 0; i < instance.containers.Length; i++)
		{
			// Example with day 3: indices 0 and 1 stay undimmed, index 2 is highlighted, and index
			// 3 and above are dimmed.
			instance.containers[i].dim.active = i > (day - 1);
			instance.containers[i].highlight.active = i == (day - 1);
			
			var bonus = Game.Configuration.VisitBonusesConfig.Bonuses[(i + 1).ToString()];
			
			GameObject container = null;
			
			if(bonus.Type == BonusConfigurationType.Item)
			{
				container = (GameObject) Instantiate(Resources.Load("Items/" + bonus.Content));
			}
			else if(bonus.Type == BonusConfigurationType.RealMoney)
			{
				container = (GameObject) Instantiate(Resources.Load("FiveDay/Diamond"));
				
				container.transform.GetChild(0).GetComponent<SpriteText>().Text = bonus.Content.ToString();
			}
			else if(bonus.Type == BonusConfigurationType.VirtualMoney)
			{
				container = (GameObject) Instantiate(Resources.Load("FiveDay/Coin"));
				
				container.transform.GetChild(0).GetComponent<SpriteText>().Text = bonus.Content.ToString();
			}
			
			if(container != null)
			{
				container.transform.parent = instance.containers[i].iconPivot;
				container.transform.localPosition = new Vector3(0, 0, -5);
			}
		}
	}

	#region IMessageBoxView implementation
	/// <summary>
	/// Entry point from the message box; the message is kept for CloseView, and its ViewInitializer
	/// must be a FiveDays or the cast throws.
	/// </summary>
	public void InitializeView( MessageBox message )
	{
		this.message = message;
		FiveDays initializer = (FiveDays)message.ViewInitializer;
		
		SetInfo(initializer.Day, initializer.Text);
	}
	#endregion
}
