using System;
using UnityEngine;

/*
 * The panel of one board: its kind (PND), durability, colour and info, and the objects of its back
 * and front layers. Its questions go to its kind.
 */
public class BoardPanel
{
	public enum TYPE { BACK, FRONT }

	readonly GameObject[]	layers = new GameObject[2];

	public Board			Owner { get; private set; }
	public PanelDefinition	PND { get; private set; }
	public int				Durability { get; set; }
	public int				ColorIndex { get; set; }
	public object			info;

	public BoardPanel( Board owner )
	{
		Owner = owner;
	}

	public GameObject this[TYPE type]
	{
		get { return layers[(int)type]; }
	}

	// The object that shows the panel: the front layer, else the back one.
	public GameObject GO
	{
		get { return layers[1] != null ? layers[1] : layers[0]; }
	}

	public void Reset( PanelDefinition pnd, int durability, object info, int colorIndex )
	{
		Clear();
		PND			= pnd;
		Durability	= durability;
		ColorIndex	= colorIndex;
		this.info	= info;
		Show();
		pnd.OnPanelCreate(this);
	}

	void Show()
	{
		Clear();
		Build(TYPE.BACK, PND.GetMold(PND.backMolds, Durability), 1f);
		Build(TYPE.FRONT, PND.GetMold(PND.frontMolds, Durability), -2f);
	}

	void Build( TYPE type, GameObject mold, float z )
	{
		if( mold == null )
			return;
		GameObject go = BMPool.GetItem(mold.name, JMFUtils.GM.transform);
		go.transform.localPosition = Owner.LocalPosition + new Vector3(0f, 0f, z);
		JMFUtils.autoScale(go);
		var tracker = go.GetComponent<PanelTracker>();
		if( tracker != null )
			tracker.PT = Owner.PT;
		var panel = go.GetComponent<Panel>();
		if( panel != null )
			panel.UpdatePanel(info);
		var defaultPanel = go.GetComponent<DefaultPanel>();
		if( defaultPanel != null )
			defaultPanel.UpdatePanel(Owner.PT);
		layers[(int)type] = go;
	}

	public void Clear()
	{
		for( int i = 0 ; i < layers.Length ; i++ )
		{
			if( layers[i] != null )
				BMPool.Abandon(layers[i]);
			layers[i] = null;
		}
	}

	public bool IsFillable() { return PND.IsFillable(this); }
	public bool IsSwitchable() { return PND.IsSwitchable(this); }
	public bool IsStealable() { return PND.IsStealable(this); }
	public bool IsDestroyablePiece() { return PND.IsDestroyablePiece(this); }
	public bool IsDestroyable() { return PND.IsDestroyable(this); }

	// A hit on the panel: its kind takes durability; below zero it turns into a basic panel whose cell
	// is filled. The callback hears whether the panel was there to be hit. Returns the score.
	public int Destroy( bool isByMatch, bool showEffect, int colorIndex = -1, Action<bool> callback = null )
	{
		if( PND is BasicPanel || PND is EmptyPanel )
		{
			if( callback != null ) callback(false);
			return 0;
		}
		int durability = Durability;
		int score = PND.OnPanelHit(this, isByMatch, colorIndex);
		if( Durability < 0 )
		{
			Reset(JMFUtils.GM.GetPanelType<BasicPanel>(), 0, null, -1);
			Owner.IsNeedDropCheck = true;
		}
		else if( Durability != durability )
			Show();
		if( callback != null ) callback(true);
		return score;
	}
}
