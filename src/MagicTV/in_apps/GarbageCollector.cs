/*
 * Tracks presentations by name, each with an idle timer, and hides and drops them when too many
 * accumulate or when one waits longer than tolerance seconds. AddToIncinerationList either
 * restarts an existing entry's timer or appends a new entry, first evicting the oldest one if
 * maxItens is reached. LateUpdate ages every entry by frame time and evicts at most one expired
 * entry per frame. getPresentation lets a caller take back a tracked presentation by name, and
 * RemoveFromList stops tracking one.
 */
using UnityEngine;
using System.Collections.Generic;
using ARM.animation;
using ARM.utils.io;
using System;

namespace MagicTV.in_apps{
	public class GarbageCollector : MonoBehaviour {
		
		public List<GarbageItemVO> _presentations = new List<GarbageItemVO>();
		
		public int debugTotalItens;
		public float debugFirstItemTime;

		/// <summary>
		/// Measured in seconds of accumulated frame time; zero or less turns off timed eviction.
		/// </summary>
		public float tolerance = 10; 	//tempo de tolerância entre itens
		public int maxItens = 4; 		// número máximo de itens na memória
		public float maxMemoryUsage = 200; // quantoo de memoria o celular pode usar para ONTER itens nao usados
		
		public string debugFirstItemName = string.Empty;
		
		/// <summary>
		/// doDestroy only hides an evicted presentation and appends its game object here.
		/// </summary>
		private List<GameObject> trashs = new List<GameObject>();


		public void AddToIncinerationList(ViewTimeControllAbstract presentation){
			GarbageItemVO item = getGarbageItem(presentation.name);
			if(item!=null)
			{
				// Re-adding resets the timer but keeps the entry's position, so eviction order
				// follows first addition, not last use.
				item.timerCount = 0;
			}
			else{
				// With maxItens 4 and four entries, adding a fifth evicts index 0 first, leaving
				// four; the Count > 0 check keeps maxItens 0 from indexing an empty list.
				if((_presentations.Count >= maxItens) && _presentations.Count > 0){
					doDestroy(_presentations[0]);
				}
				item = new GarbageItemVO();
				item.presentation = presentation;
				_presentations.Add(item);
			}
		}

		void LateUpdate(){

			if(tolerance>0 && _presentations!=null && _presentations.Count > 0){

				_presentations.ForEach(delegate(GarbageItemVO v){
					v.timerCount += Time.deltaTime;
				});

				List<GarbageItemVO> itensToBeDestroyed = _presentations.FindAll((GarbageItemVO v)=>{
					return v.timerCount >= tolerance;
				});


				// Only the first expired entry goes per frame, e.g. three expired entries take
				// three frames; the return also skips the debug refresh that frame.
				if(itensToBeDestroyed!=null && itensToBeDestroyed.Count > 0){
					doDestroy(itensToBeDestroyed[0]);
					return;
				}
			}


			debugTotalItens = _presentations.Count;
			// Debug fields mirror the oldest entry and update only in frames with no eviction.
			if(debugTotalItens > 0 && _presentations[0].presentation != null){
				debugFirstItemName = _presentations[0].presentation.name;
				debugFirstItemTime = _presentations[0].timerCount;
			}

		}


		public GarbageItemVO getGarbageItem(string trackingName){
			if(_presentations==null){
				return null;
			}
			// Matching is by presentation name, so two presentations sharing a name resolve to the
			// first entry; entries whose presentation was destroyed are skipped.
			GarbageItemVO item = _presentations.Find((GarbageItemVO v)=>{
				return v.presentation != null && v.presentation.name == trackingName;
			});
			if(item!= null){
				Debug.LogWarning("[G 1.0 ] GarabageColector . getGarbageItem . encontrou");
				return item;
			}
			Debug.LogWarning("[G 1.1 ] GarabageColector . getGarbageItem NÃO encontrou item com trackname : " + trackingName);
			return null;
		}

		/// <summary>
		/// Returns null for an unknown name or for an entry marked dead.
		/// </summary>
		public ViewTimeControllAbstract getPresentation(string trackName){
			GarbageItemVO item = getGarbageItem(trackName);

			if(item!=null){
				if(item.isDied){
					return null;
				}
				return item.presentation;
			}
			return null;
		}
		public void clearAll(){
		}
		
		private void doDestroy(GarbageItemVO item){

			if(item == null) 
				return;

			// The presentation was destroyed elsewhere, so the entry is simply dropped without
			// hiding.
			if(item.presentation == null){
				Debug.LogWarning("[GC] 22.1 doDestroy ~ deletando item");
				
				
				_presentations.Remove(item);
				return;
			}
			Debug.LogWarning("[GC] 22.0 doDestroy ~ deletando item "+item.presentation.name);

			// Marked dead before removal so code still holding the item sees it is gone.
			item.isDied = true;

			
			item.presentation.Hide();
			trashs.Add(item.presentation.gameObject);
			_presentations.Remove(item);
		}
		
		/// <summary>
		/// Stops tracking without hiding; an unknown name does nothing.
		/// </summary>
		public void RemoveFromList(ViewTimeControllAbstract presentation){
			GarbageItemVO item = getGarbageItem(presentation.name);
			if(item!=null)
			{
				try{
					_presentations.Remove(item);
				}
				catch(UnityException e){
					Debug.LogError(" Algum erro de null unity "+e.ToString());
				}
				catch(System.Exception e){
					Debug.LogError(" Algum erro de null system "+e.ToString());
				}
				catch{
					Debug.LogError(" Algum erro de null ");
				}
				return;
			}
		}
		
	}	


	
	/// <summary>
	/// timerCount is seconds since the entry was added or last re-added; isDied is set by
	/// doDestroy.
	/// </summary>
	public class GarbageItemVO{
		public ViewTimeControllAbstract presentation;
		public float timerCount;
		public bool isTrash;
		public bool isDied;
	}
}
