	/// <summary>
	/// A sprite control with empty state and transition arrays by default; the empty Awake override
	/// keeps the base Awake from running.
	/// </summary>
	public class ChestItemsCountLabel : AutoSpriteControlBase
	{
		private TextureAnim[] states = new TextureAnim[0];
		
		public override TextureAnim[] States
		{
			get { return states; }
			set { states = value; }
		}

		private EZTransitionList[] transitions = new EZTransitionList[0];
		
		public override EZTransitionList[] Transitions
		{
			get { return transitions; }
			set { transitions = value; }
		}

        protected override void Awake()
		{
		}
	}
