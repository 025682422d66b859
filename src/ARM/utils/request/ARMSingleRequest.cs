using UnityEngine;
using System.Collections;


namespace ARM.utils.request
{
	/// <summary>
	/// Esta classe é responsável pelo download de arquivos.
	/// Instanciar via GetNewInstance
	/// </summary>
	public class ARMSingleRequest : MonoBehaviour {
		
		/// <summary>
		/// ID da ultima instancia ARMRequest criada.
		/// Isto é usado para dar nome aos GameObjects criados no GetNewInstance
		/// </summary>
		protected static int _instanceID = 0;
		
		/// <summary>
		/// Sinaliza se o WWW foi concluído
		/// </summary>
		private bool _isComplete;
		public ARMRequestEvents Events;

		public ARMRequestVO VO;
		
		/// <summary>
		/// Retorna uma nova instancia do ARMRequest
		/// </summary>
		/// <returns>
		/// Imstancia pronta para uso
		/// </returns>
		public static ARMSingleRequest GetNewInstance(ARMRequestVO requestVO)
		{
			ARMSingleRequest response = generateGameObjectWithComponent();
			response.Init();
			response.setData(requestVO);
			return response;
			
		}
		
		/// <summary>
		/// Gera o gameobject com o componente.
		/// O componente  e o CS são únicos
		/// 
		/// </summary>
		/// <returns>
		/// The game object with component.
		/// </returns>
		protected static ARMSingleRequest generateGameObjectWithComponent()
		{
			GameObject go = new GameObject("_ARMRequestGameObject_" + _instanceID++);
			return go.AddComponent<ARMSingleRequest>();
		}
		
		/// <summary>
		/// Cria o objeto de eventos.
		/// </summary>
		private void Init()
		{
			Events = new ARMRequestEvents();
		}
		
		/// <summary>
		/// Inicia o download.
		/// </summary>
		public void Load()
		{
			// Attempt counter restarts here; errorCheck raises it on each retry.
			VO.CurrentAttempt = 1;
			// Settings are refused from here on; the weight goes to the weighted progress.
			_started = true;
			Events.weight = VO.Weight;
			
			StartCoroutine(doLoad());
		}
		
		/// <summary>
		/// Do request
		/// </summary>
		private IEnumerator doLoad()
		{
			// Waits for the Unity cache to be ready before a cached load.
			if (VO.UseUnityCache)
			{
				// Check IOS Bug
				while (!Caching.ready)
				{
					yield return null;
				}
			}
			
			// Dispose at the end of the using block releases the WWW even if completion handling
			// ran.
			using (VO.Request = getWWWRequest())           
			{
				// Wait for download to complete
				yield return VO.Request;

				errorCheck();
				onCompleteCheck();
				
				// clean up resources!
			}
		}

		void Update()
		{
			// Called every frame as well as after the coroutine's yield, so errors and completion
			// are detected either way.
			errorCheck();
			if(!_isComplete && VO.Request != null)
			{


				Events.RaiseProgress(VO.Request.progress);
				onCompleteCheck();



			}
		}
		
		public void Dispose()
		{
			// Destroys the host GameObject, so this component stops updating after completion.
			VO.Request.Dispose ();
			Destroy(gameObject);
		}

		public string log_url;
		public float log_progress = 0;


		protected bool _isPrepared;
        private bool _started=false;
	
		public void SetWeight(float weight)
		{

			// Once started, changes are refused and reported through the start-error event
			// instead.
			if(_started)//trying to changed after start is bullying
			{
				RaiseStartErrorEventHandler("Trying to set postData when Request already started");
				return;
			}
			VO.Weight = weight;
		}

		/// <summary>
		/// Sets the post data.
		/// </summary>
		/// <param name='postData'>
		/// If is a instance of WWWForm it will set the POST REQUEST. Otherwhise is a GET.
		/// </param>
		public void SetPostData(WWWForm postData)
		{
			if(_started)//trying to changed after start is bullying
			{
				RaiseStartErrorEventHandler("Trying to set postData when Request already started");
				return;
			}

			VO.PostData = postData;
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name='requestVO'>
		/// Request vo.
		/// </param>
		public void setData(ARMRequestVO requestVO)
		{
			VO = requestVO;
			
			log_url = VO.Url;
		}
		
		/// <summary>
		/// Gets the WWW request.
		/// </summary>
		/// <returns>
		/// a WWW Instance created from the Request Data
		/// </returns>
		protected WWW getWWWRequest()
		{
			// Cache takes precedence: a cached request ignores PostData and always uses a GET.
			if(VO.UseUnityCache)
			{
				return WWW.LoadFromCacheOrDownload (VO.Url, VO.UnityCacheVersion);
			}
			
			if(VO.PostData != null)
			{
				return new WWW(VO.Url, VO.PostData);
			}
			
			return new WWW (VO.Url);
			
		}
		
		/// <summary>
		/// Verifica o request está completo (isDone)
		/// </summary>
		/// <returns>
		/// True = Concluido
		/// </returns>
		public bool IsComplete()
		{
			return _isComplete;
		}
		
		/// <summary>
		/// Retorna o ARMRequestVO que foi adicionado pelo setData.
		/// </summary>
		/// <returns>
		/// The VO.
		/// </returns>
		public ARMRequestVO GetVO()
		{
			return VO;
		}
		
		/// <summary>
		/// Espriona o WWW por erro e tenta refazer o request caso a quantidade de tentativas ainda seja menor que a informada em ARMRequestVO.TotalAttempts
		/// </summary>
		private void errorCheck()
		{
			if(_isComplete)
				return;
			// Retries restart the coroutine while CurrentAttempt is below TotalAttempts; after
			// that the error event is raised.
			if(VO.Request != null && VO.Request.error != null)
			{
				if(VO.CurrentAttempt < VO.TotalAttempts)
				{
					VO.CurrentAttempt++;
					StartCoroutine(doLoad());
				}else{
					Events.RaiseError(VO);
					
				}
			}
		}
		
		/// <summary>
		/// Testa se o resquest foi concluido, caso positivo: retorná o VO e fecha as conexões do WWW.
		/// </summary>
		private void onCompleteCheck()
		{
			// Guarded by _isComplete so the complete event fires a single time even though both
			// Update and the coroutine call this.
			if(!_isComplete && VO.Request.isDone)
			{
				_isComplete = VO.Request.isDone;
				Events.RaiseComplete(VO);
				
				Dispose();
			}		
		}

		public delegate void OnStartErrorEventHandler(string message);
		protected void RaiseStartErrorEventHandler(string message){
			if(onStartError != null)
				onStartError(message);
		}
		
		private OnStartErrorEventHandler onStartError;
		public void AddStartErrorEventHandler(OnStartErrorEventHandler eventHandler)
		{
			onStartError += eventHandler;
		}
		
		public void RemoveStartErrorEventHandler(OnStartErrorEventHandler eventHandler)
		{
			onStartError -= eventHandler;
		}


	}
	
}
