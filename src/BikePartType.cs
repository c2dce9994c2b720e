/// <summary>
/// バイクのパーツ
/// </summary>
public enum BikePartType
{
    /// <summary>
    /// The thousands digit gives the category: 0 body, 1 tire, 2 wheel, 3 aura. For example 2005 /
    /// 1000 = 2 is a wheel. The Bike*Type enums copy these values, so renumbering here renumbers
    /// them too.
    /// </summary>
    None = 0,

    // バイクのボディ 
    BodyA    = 1,       // ボディ A
	BodyB	 = 2,		// ボディ B
	BodyC	 = 3,		// ボディ C
	BodyD	 = 4,		// ボディ D
	BodyE	 = 5,		// ボディ E
	BodyF	 = 6,		// ボディ F
	BodyG	 = 7,		// ボディ G
	BodyH	 = 8,		// ボディ H
	BodyI	 = 9,		// ボディ I
	BodyJ	 = 10,		// ボディ J
	BodyK	 = 11,		// ボディ K
	BodyL	 = 12,		// ボディ L
	BodyM	 = 13,		// ボディ M
	BodyN	 = 14,		// ボディ N
	BodyO	 = 15,		// ボディ O
	BodyP	 = 16,		// ボディ P
	BodyQ	 = 17,		// ボディ Q
	BodyPumpkin	 = 18,	// ボディ カボチャ
	BodySkull	 = 19,	// ボディ ドクロ
	BodyR	 = 20,		// ボディ R
	BodyS	 = 21,		// ボディ S
	BodySanta = 22,		// ボディ サンタ
	BodyT	 = 23,		// ボディ T
	BodyUnicorn	 = 24,	// ボディ ユニコーン
	BodyTank	 = 25,	// ボディ 戦車
	BodySantasSleigh	 = 26,	// ボディ サンタのソリ
	BodyMechaSanta	 = 27,	// ボディ メカ・サンタ
	BodyTRex	 = 28,		// ボディT
	BodyJester	 = 29,		// ボディ 道化師


    // タイヤ
    TireA    = 1001,    // タイヤ A
    TireB    = 1002,    // タイヤ B
    TireC    = 1003,    // タイヤ C
	TireD    = 1004,    // タイヤ D
	TireE    = 1005,    // タイヤ E
	TireF    = 1006,    // タイヤ F
	TireG    = 1007,    // タイヤ G
                        
    // ホィール部
    WheelA   = 2001,    // ホィール A
    WheelB   = 2002,    // ホィール B
    WheelC   = 2003,    // ホィール C
	WheelD   = 2004,    // ホィール D
	WheelE   = 2005,    // ホィール E
	WheelF   = 2006,    // ホィール F
	WheelG   = 2007,    // ホィール G
	WheelH   = 2008,    // ホィール H
	WheelI   = 2009,    // ホィール I

    // オーラ
    AuraNone = 3001,    // オーラ なし
    /// <summary>
    /// AuraNone above is a selectable part at 3001, not the same as None.
    /// </summary>
    AuraA    = 3002,    // オーラ A
    AuraB    = 3003,    // オーラ B
    AuraC    = 3004,    // オーラ C
    AuraD    = 3005,    // オーラ D
    AuraE    = 3006,    // オーラ E
    AuraF    = 3007,    // オーラ F
    AuraG    = 3008,    // オーラ G
    AuraH    = 3009,    // オーラ H
    AuraI    = 3010,    // オーラ I
}
