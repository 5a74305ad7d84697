// Stand-in for the valvorio BLE plug-in's BluetoothHandler (the phone's Bluetooth LE stack). Its only
// peripheral is the simulated toy; every callback reaches the app on the main thread, in Update.
using System.Collections.Generic;
using UnityEngine;

namespace valvorio.ble
{
    public class BluetoothHandler : MonoBehaviour
    {
        const string serviceId = "5DAE1381-4D7A-4E00-8DA8-43C2E1954626";
        static readonly string[] characteristics = { "5DAE1383-4D7A-4E00-8DA8-43C2E1954626", "5DAE1382-4D7A-4E00-8DA8-43C2E1954626" };

        IMakerHandler handler;
        readonly Queue<System.Action> callbacks = new Queue<System.Action>();
        bool connected;

        static SimulatedToy Toy { get { return SimulatedToy.Instance; } }

        public void Setup(bool disableThreading, GameObject handlerGO)
        {
            handler = handlerGO.GetComponent<IMakerHandler>();
            Post(() => handler.onAdapterUpdate(MakerAdapterEvents.PoweredOn));
        }

        public void Scan()
        {
            Post(() => handler.onDiscoveredPeripherial(SimulatedToy.Id, SimulatedToy.Name));
            Post(() => handler.onRSSIUpdate(SimulatedToy.Id, SimulatedToy.Rssi.ToString()));
        }

        public void StopScanning() { }

        public void Connect(string id)
        {
            if (id != SimulatedToy.Id)
            {
                Post(() => handler.onError("Connect: no peripheral " + id));
                return;
            }
            connected = true;
            Post(() => handler.onConnectionEvent(MakerConnectionEvents.Connected, id, SimulatedToy.Name));
            foreach (string characteristic in characteristics)
                Post(() => handler.onDiscoveredCharacteristic(id, serviceId, characteristic));
        }

        public void Disconnect(string id)
        {
            if (!connected || id != SimulatedToy.Id) return;
            connected = false;
            Toy.Disconnected();
            Post(() => handler.onConnectionEvent(MakerConnectionEvents.Disconnected, id, SimulatedToy.Name));
        }

        public void SubscribeToCharacteristic(string id, string service, string characteristic, System.Action<string, string, string> onNotificationStateChange, System.Action<string, string, string, byte[]> onCharacteristicData)
        {
            if (!connected) return;
            Post(() => onNotificationStateChange(id, service, characteristic));
            Toy.Connected(data => Post(() => onCharacteristicData(id, service, characteristic, data)));
        }

        public void SendCharacteristicData(string id, string service, string characteristic, byte[] data, int length)
        {
            if (!connected || id != SimulatedToy.Id) return;
            Toy.Receive(data[..length]);
        }

        void Post(System.Action callback) { callbacks.Enqueue(callback); }

        // The toy runs, then the callbacks queued until now are handed on; a toy gone to sleep drops the link.
        void Update()
        {
            Toy.Update(Time.deltaTime);
            if (connected && Toy.Asleep) Disconnect(SimulatedToy.Id);
            for (int n = callbacks.Count; n > 0; n--) callbacks.Dequeue()();
        }
    }
}
