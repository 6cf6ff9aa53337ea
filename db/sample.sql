-- Sample rows for trying the program: two enterprises, three practices, two locations, one fax.
INSERT IGNORE INTO enterprises VALUES ('0001', 'North Medical Group'), ('0002', 'South Health Partners');
INSERT IGNORE INTO practices VALUES ('0001', '0001', 'North Family Practice'), ('0001', '0002', 'North Cardiology'),
    ('0002', '0001', 'South Pediatrics');
INSERT IGNORE INTO locations VALUES ('L01', 'Main Street Clinic'), ('L02', 'Harbor Office');
INSERT IGNORE INTO fax_result VALUES ('F1', 'Dr. Adams', 'Adams Clinic', '5551234', 'Referral', 'D100', 'P200', 'Sent');
