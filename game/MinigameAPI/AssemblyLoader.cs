/*
 * Downloads a file from a URL and loads its bytes as a .NET assembly, then hands the result to a
 * callback. load starts the request and runs WaitForLoad as a coroutine on the given
 * MonoBehaviour, so the callback fires on a later frame and only while that behaviour keeps
 * running.
 */
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine; 

namespace MinigameAPI
{
	public class AssemblyLoader
	{
		public AssemblyLoader() 
		{			
		}
		
		public void load(MonoBehaviour pWrapper, string url, loadAssemblyDelegate callback)
		{
			WWW www = new WWW(url);
			Debug.Log("load: " + url);
			pWrapper.StartCoroutine(WaitForLoad(www, callback));
		}
		
		private IEnumerator WaitForLoad(WWW www, loadAssemblyDelegate callback) 
        {
        	yield return www;
        	
        	Assembly assembly = null;
            string err = null;
            
            if (www.error == null && www.bytes != null)
            {
            	try
            	{
            		assembly = System.Reflection.Assembly.Load(www.bytes);
            	}
            	catch (Exception e)
            	{
            		err = e.ToString();
            	}
            }
            else
            {
            	err = www.error;
        	}
        	www.Dispose();
        
         	callback(assembly, err);
        }
        
        public delegate void loadAssemblyDelegate(Assembly data, string err);		
	}
}
