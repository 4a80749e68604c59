namespace DeviceCheck { }
